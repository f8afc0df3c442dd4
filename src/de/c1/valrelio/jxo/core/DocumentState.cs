/*
 * Lifecycle states a Document reports and accepts through its state accessors.
 */
namespace de.c1.valrelio.jxo.core
{
    public enum DocumentState
    {
        CREATED,
        UPDATED,
        DELETED
    }
}
