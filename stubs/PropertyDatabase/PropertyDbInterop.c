/* Stand-in for the property database's native interop library, whose transaction calls 025's
 * DbManager makes through DllImport (cdecl). A database object is 8 bytes: its handle (the managed
 * stand-in keeps the stored entities under it) and the number of open transactions. Begin opens
 * one; commit closes the innermost open one (nothing to close: nothing happens). */
#define EXPORT __attribute__((visibility("default")))

typedef struct {
    int handle;
    int openTransactions;
} PropertyDatabase;

EXPORT void NativePropertyDatabase_BeginTransaction(PropertyDatabase *pdb)
{
    if (pdb)
        pdb->openTransactions++;
}

EXPORT void NativePropertyDatabase_CommitTransaction(PropertyDatabase *pdb)
{
    if (pdb && pdb->openTransactions > 0)
        pdb->openTransactions--;
}
