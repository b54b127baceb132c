namespace data
{
	/// <summary>
	/// These static fields are process-wide state, and every reader sees the latest assignment.
	/// </summary>
	public static class ItemResData
	{
		//item pack id
		public static string packId;

		//item pack path
		public static string packPath;

		//embed in a pack
		public static bool embed;
	}

}
