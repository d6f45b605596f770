internal class CTProgressBarWithText {
    static internal System.Collections.Generic.Dictionary<string, int> NameTable;
    static internal System.Collections.Generic.Dictionary<string, int> SourceLineTable;
    static internal System.Collections.Generic.Dictionary<string, int> SourceColumnTable;
    static internal System.Collections.Generic.Dictionary<string, int> SourceFileTable;
}
