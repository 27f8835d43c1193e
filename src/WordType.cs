namespace GARNELIO.App.Expression.Hyper {
    /// <summary>
    /// The kinds of word: variable, constant, symbol, operator, separator and bracket.
    /// </summary>
    internal enum WordType {
        Var,
        Con,
        Sym,
        Opt,
        Spt,
        Brt
    }
}
