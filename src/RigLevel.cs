// Height of a rig element; deck is 0 and fourth the top.
public enum RigLevel { deck = 0, first = 1, second = 2, third = 3, fourth = 4 }
