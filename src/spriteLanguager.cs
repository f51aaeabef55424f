/*
 * Replaces the sprite of each listed renderer with the one at the same index in the array for the
 * current system language. The swap happens only when that language's array has exactly as many
 * entries as spriteRenderer; a mismatched array, or a language outside the five handled, leaves
 * every sprite unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class spriteLanguager : MonoBehaviour
{
    public SpriteRenderer[] spriteRenderer;
    public Sprite[] spriteItalian;
    public Sprite[] spriteFrench;
    public Sprite[] spriteSpanish;
    public Sprite[] spriteGerman;
    public Sprite[] spriteRussian;
    private int idx;
    private int len;

    //non metto su awake perchè su awake non ha avuto ancora tempo di caricare syslang dal file
    void Start()
    {
        switch (sC.sysLang)
        {
            case "Italian":
                len = spriteItalian.Length;
                // Example: with three renderers, a two-sprite array fails this check and nothing
                // is assigned, so the loop can never index past either array.
                if (chkLen(len))
                {
                    for (idx = 0; idx < len; idx++)
                    {
                        spriteRenderer[idx].sprite = spriteItalian[idx];
                    }
                }
                break;
            case "French":
                len = spriteFrench.Length;
                if (chkLen(len))
                {
                    for (idx = 0; idx < len; idx++)
                    {
                        spriteRenderer[idx].sprite = spriteFrench[idx];
                    }
                }
                break;
            case "Spanish":
                len = spriteSpanish.Length;
                if (chkLen(len))
                {
                    for (idx = 0; idx < len; idx++)
                    {
                        spriteRenderer[idx].sprite = spriteSpanish[idx];
                    }
                }
                break;
            case "German":
                len = spriteGerman.Length;
                if (chkLen(len))
                {
                    for (idx = 0; idx < len; idx++)
                    {
                        spriteRenderer[idx].sprite = spriteGerman[idx];
                    }
                }
                break;
            case "Russian":
                len = spriteRussian.Length;
                if (chkLen(len))
                {
                    for (idx = 0; idx < len; idx++)
                    {
                        spriteRenderer[idx].sprite = spriteRussian[idx];
                    }
                }
                break;
            // Any other language value keeps the sprites set in the scene.
            default:
                break;
        }
    }


    /// <summary>
    /// True only when the count equals the number of renderers; no other check is done on the
    /// contents.
    /// </summary>
    private bool chkLen(int val)
    {
        if (val == spriteRenderer.Length)
            return true;
        return false;
    }


}
