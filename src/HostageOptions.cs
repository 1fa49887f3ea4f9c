namespace braraNor
{
    /// <summary>
    /// Slot numbers of the items in each hostage's options menu, in the order PMenu adds them.
    /// </summary>
    public enum HostageOptions
    {
        _FOLLOW,
        _STAND,
        _KNEES,
        _GROUND,
        _TOGGLE_BLIP,
        _TOGGLE_HANDS_UP,
        _KILL,
        _FREE
    }
}
