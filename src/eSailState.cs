// Sail setting; ChangeSailState steps through the values and wraps after back.
public enum eSailState { none = 0, full = 1, front = 2, back = 3 }
