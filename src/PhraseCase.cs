/*
 * Serializable pairing of a HaracterId number with a Phrase string.
 */
using System;

[Serializable]
public struct PhraseCase
{
    public int HaracterId;
    public string Phrase;
}
