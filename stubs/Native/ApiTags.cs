// Stand-in for the native core's tag types that pick a converter overload (here: the one between a
// list of the public API and a list of the proxy layer).
internal struct _api_publictype_tag_ilist
{
}
