/*
 * Declares a public class that adds no members of its own.
 */
namespace UIFrameworkServices;

public class RbsSystemSelectorService
{
}
