public enum OneShotFadeType
{
    None,
    In,
    Out
}
