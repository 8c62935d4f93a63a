// Sail shapes; none is the default of non-sail rig parts.
public enum SailType { none = 0, square, trapez, gafel, fok, latin }
