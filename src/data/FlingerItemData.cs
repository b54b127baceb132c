/*
 * Contract for an item that exposes a readable and writable Url and Path.
 */
namespace data
{
	public interface FlingerItemData
	{
		string Url { get; set; }

		string Path { get; set; }
	}
}
