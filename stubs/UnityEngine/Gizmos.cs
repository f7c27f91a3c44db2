// Stand-in for UnityEngine (Unity engine): Gizmos and GUILayout, editor and debug drawing that draws nothing headless.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect, string text, string style) { }
        public static void EndArea() { }
        public static void Label(string text) { }
    }
}
