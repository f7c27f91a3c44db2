/*
 * Maps between strings and two enums naming dialog animations and their states; unknown strings
 * fall back to None or UnKnown rather than throwing.
 */
namespace SolneDex.Bubble.Dialog
{
    public class DialogAnimType
    {
        /// <summary>
        /// 动画名字
        /// </summary>
        public enum AnimName
        {
            None = 0,
            HorizontalMovement,
        }

        /// <summary>
        /// 动画状态
        /// </summary>
        public enum StatusType
        {
            UnKnown = 0,
            Enter,
            Exit,
            Pause,
            Resume,
        }

        public static StatusType NameToStatusType(string name)
        {
            // Enum.IsDefined with a string matches exact, case-sensitive member names only, so
            // "enter" or a numeric string such as "1" yields UnKnown instead of reaching
            // Enum.Parse.
            if (!System.Enum.IsDefined(typeof(StatusType), name))
            {
                return StatusType.UnKnown;
            }
            return (StatusType)System.Enum.Parse(typeof(StatusType), name);
        }

        public static string TypeToStatusName(StatusType type)
        {
            return type.ToString();
        }

        public static AnimName NameToAnimName(string name)
        {
            if (!System.Enum.IsDefined(typeof(AnimName), name))
            {
                return AnimName.None;
            }
            return (AnimName)System.Enum.Parse(typeof(AnimName), name);
        }

        public static string TypeToAnimName(AnimName name)
        {
            return name.ToString();
        }
    }
}
