/*
 * Kinds of detail page, chosen by InfoPageManager from a feed item's type.
 */
public enum InfoType
{
    None,
    Normal,
    Set,
    Series
}
