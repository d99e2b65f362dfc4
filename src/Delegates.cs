/// <summary>
/// Callback types used by panels and widgets.
/// </summary>
public delegate void ED_Void();
public delegate void ED_1Param<T>(T param);
public delegate void ED_2Param<T1, T2>(T1 param1, T2 param2);
