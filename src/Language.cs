public enum Language
{
    /// <summary>
    /// Declaration order sets the values: Russian is 0 and the default.
    /// </summary>
    Russian,            //  ru
    English,            //  en
    German,             //  de
    Polish,             //  pl
    Spanish,            //  es
    French,             //  fr
    Italian,            //  it
    Dutch,              //  nl
    Portuguese          //  pt
}
