namespace HomeNet
{
	/// <summary>
	/// A lower value is more severe: a log passes when its level &lt;= NetConfig.debugLevel.
	/// </summary>
	public enum DebugLevel
	{
		Error		= 0,
		System2		= 1,
		Notice		= 2,
		DEBUG		= 3,
	};
}
