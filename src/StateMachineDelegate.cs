/// <summary>
/// Parameterless callback type that returns nothing, so handlers take no input.
/// </summary>
public delegate void StateMachineDelegate();
