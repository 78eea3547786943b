public enum JoystickType
{
    Fixed,
    Floating,
    Dynamic
}
