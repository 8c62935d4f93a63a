namespace HomeNet
{
	/// <summary>
	/// A job stepped on the networking thread. Step returns false when the task is broken or done,
	/// and the thread then drops it.
	/// </summary>
	public interface NetTask
	{
		bool Step();
	}
}
