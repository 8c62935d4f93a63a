// Rope hook points of a rig element (index into RigElement.hook).
public enum RopeHook { top = 0, center = 1, bottom = 2, left = 3, right = 4 }
