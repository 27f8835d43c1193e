namespace GARNELIO.App.Expression.Hyper {
    /// <summary>
    /// An operator: takes its parameters as text and returns its result as text.
    /// </summary>
    public delegate string DeleOperator(params string[] Params);
}
