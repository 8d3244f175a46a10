/// <summary>
/// Lists three named banner positions: Middle, Bottom and Bottom02.
/// </summary>
public enum Position {Middle, Bottom, Bottom02};
