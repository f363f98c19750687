// A plain stand-in of Unity.Collections, not the package: a native array is a managed copy.
namespace Unity.Collections
{
    public enum Allocator
    {
        Temp,
    }

    public struct NativeArray<T> where T : struct
    {
        private T[] m_Array;

        public NativeArray(T[] array, Allocator allocator)
        {
            m_Array = (T[])array.Clone();
        }

        public ReadOnly AsReadOnly() => new(m_Array);

        public void Dispose() => m_Array = null;

        public struct ReadOnly
        {
            private readonly T[] m_Array;

            internal ReadOnly(T[] array)
            {
                m_Array = array;
            }

            public T[] ToArray() => (T[])m_Array.Clone();
        }
    }
}
