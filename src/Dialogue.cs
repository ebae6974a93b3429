using UnityEngine;

/// <summary>
/// Serializable so dialogue entries can be set in the inspector.
/// </summary>
[System.Serializable]
public class Dialogue 
{
    // Key para carregar o texto do dialogo.
    public string dialogueKey;
    
    /// <summary>
    /// Sprite shown next to the dialogue line.
    /// </summary>
    public string spriteName;
    
    public Dialogue(string dialogueKey, string spriteName) 
    {
        this.dialogueKey = dialogueKey;
        this.spriteName = spriteName;
    }
}
