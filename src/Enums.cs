/// <summary>
/// Shared enumerations for bullet kinds, directions, cursor modes, control keys and editor tools.
/// </summary>
public enum BulletType {
    plasma,
    torpedo
}

public enum Direction {
    left,
    right,
    up,
    down
}

enum CursorMode {
    Free,
    Editor
}

public enum Key {
    q,
    e,
    w,
    a,
    s,
    d,
    x
}

public enum EditorTools {
    Free,
    Move,
    Brush,
    Erise
}
