/*
 * Declares a public class that has no members of its own.
 */
namespace UIFrameworkServices;

public class RbsSystemDialogBarService
{
}
