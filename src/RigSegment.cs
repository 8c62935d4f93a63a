// Rig segments from bow to stern; 1..3 are the masts.
public enum RigSegment { bow = 0, fore_mast = 1, grot_mast = 2, bezan_mast = 3 }
