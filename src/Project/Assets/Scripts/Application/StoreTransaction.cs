/*
 * Carries one purchase attempt's item, success flag and error code back to the caller.
 */
namespace App
{
    public class StoreTransaction
    {
        public StoreItem item;
        public bool success;
        public string error;

        public StoreTransaction(StoreItem item)
        {
            this.item = item;
        }
    }
}
