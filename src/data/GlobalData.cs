/*
 * Abstract base with a wallet budget, a collected amount and a user item id; CanCollect returns
 * true unless a subclass overrides it.
 */
namespace data
{
    public abstract class GlobalData
    {
        public int sendingWalletBudget;
        public float collectedAmount;
        public abstract string GetUserItemId();
        public virtual bool CanCollect()
        {
            return true;
        }
    }
}
