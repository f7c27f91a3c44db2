using System.Collections.Generic;

namespace SolneDex
{
    /// <summary>
    /// Keeps released objects for reuse; Get creates a new one when none is kept.
    /// </summary>
    internal class ObjectPool<T> where T : new()
    {
        private readonly Stack<T> _stack = new Stack<T>();

        public T Get()
        {
            if (_stack.Count == 0)
            {
                return new T();
            }
            return _stack.Pop();
        }

        public void Release(T element)
        {
            _stack.Push(element);
        }
    }
}
