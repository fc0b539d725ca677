namespace WelbeVan
{
	/// <summary>
	/// Unknown is the default value, and Statistics never plots it for any event type.
	/// </summary>
	enum Direction
	{
		Unknown, Incoming, Outgoing
	}

	/// <summary>
	/// Undefined is the default value and stands for no operator chosen.
	/// </summary>
	enum ComparisonType
	{
		Undefined, Equal, Greater, GreaterOrEqual, Less, LessOrEqual, NotEqual, Contains
	}
}
