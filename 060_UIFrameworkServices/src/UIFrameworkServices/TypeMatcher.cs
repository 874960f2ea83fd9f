namespace UIFrameworkServices;

/// <summary>
/// satisfySearch calls Match on this type to test names against the current search text.
/// </summary>
public class TypeMatcher
{
}
