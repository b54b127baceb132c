/*
 * Parameterless callback delegate that returns nothing, for listeners to attach to.
 */
namespace manager
{
	public delegate void AvailableFundsCheckListner();
}
