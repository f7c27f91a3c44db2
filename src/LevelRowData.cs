/// <summary>
/// A fixed row of 11 slots; Count tracks how many slots hold non-null values and is adjusted by the
/// indexer setter whenever a slot changes between null and non-null.
/// </summary>
public  class LevelRowData<T>
{
 
	
	private T[] _data;
    private int maxSize ;
    private int usedSize ;

    public LevelRowData()
    {
        maxSize = 11;
        _data = new T[maxSize];
        clearData();
    }

    public T this[int i]
    {
        get
        {
            // Out-of-range reads return default(T) instead of throwing.
            if (i >= maxSize || _data == null || i < 0)
                return default(T);

            return _data[i];
        }
        set
        {
            // Only the upper bound is asserted; a negative index fails on the array access.
            DebugUtils.assert(i < maxSize, string.Empty);

            T old = _data[i];
            if (old != null && value == null)
            {
                usedSize--;
            }
            else if (old == null && value != null)
            {
                usedSize++;
            }

            _data[i] = value;
        }
    }
    public void clearData()
    {
        usedSize = 0;
        System.Array.Clear(_data, 0, maxSize);
    }

    public int Count { get { return usedSize; } }
    public int getMaxSize() { return maxSize; }
}
