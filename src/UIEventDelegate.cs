/// <summary>
/// Parameterless callback that a screen or map UI keeps for one of its buttons (OK, cancel, close,
/// a map icon) and calls when that button is pressed. Handlers combine with += and run in the order
/// they were added.
/// </summary>
public delegate void UIEventDelegate();
