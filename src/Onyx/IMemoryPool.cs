namespace Onyx
{
	/// <summary>
	/// A pool that hands out and takes back objects without knowing their type.
	/// </summary>
	public interface IMemoryPool
	{
		object AllocateObject();

		void FreeObject(object obj);

		int TotalAllocatedObjects { get; }
	}
}
