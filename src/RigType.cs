// Kinds of rig element.
public enum RigType { mast, yard, backyard, sail, shrouds, frontsail, flag }
