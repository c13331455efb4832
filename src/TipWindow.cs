using UnityEngine;

/// <summary>
/// Класс для окна тултипа
/// </summary>
public class TipWindow : Tip
{
    public UILabel labelText;
    public UILabel titleText;
    public string Text { get; set; }

    /// <summary>
    /// Метод для инициализации содержимого окна
    /// </summary>
    /// <param name="args"></param>
    public override void Initialize(params object[] args)
    {
        // base.Initialize must run first, because it fills hash.
        base.Initialize(args);
        // The title always comes from the locale.
        titleText.text = Lang.localeDictionary["flash:1404809873565"];
        // Without a "text" entry the label keeps its previous text.
        if (hash.ContainsKey("text"))
        {
            Text = hash["text"].ToString();
            this.SetText(Text);
        }
    }

    /// <summary>
    /// Метод для установки текста тултипа
    /// </summary>
    /// <param name="text"></param>
    public virtual void SetText(string text)
    {
        labelText.text = text;
    }

}
