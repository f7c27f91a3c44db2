using System.Collections.Generic;

namespace SolneDex
{
    /// <summary>
    /// Shared pool of lists; a released list is cleared and handed out again by Get.
    /// </summary>
    internal static class ListPool<T>
    {
        private static readonly Stack<List<T>> _stack = new Stack<List<T>>();

        public static List<T> Get()
        {
            if (_stack.Count == 0)
            {
                return new List<T>();
            }
            return _stack.Pop();
        }

        public static void Release(List<T> list)
        {
            list.Clear();
            _stack.Push(list);
        }
    }
}
