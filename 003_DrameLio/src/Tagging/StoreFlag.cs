/*
 * Bits choosing what to store: content (1), fields (2), or 3 for both.
 */
namespace DrameLio.Tagging
{
    public enum StoreFlag
    {
        storeContent    = 1,
        storeFields     = 2
    }
}
