/*
 * At Start, if one key's field equals the required string, writes each nome/valore/campo triple,
 * read by shared index, into the game keys.
 */
using UnityEngine;
   
public class multiTokenConCheck : MonoBehaviour
{
    public string requireChiave;
    public string requireCampo;
    public string requireValore;      

    public string[] nome;
    public string[] campo;
    public string[] valore;

    void Start()
    {
        if(UDEA.GameKeys.Value(requireChiave,requireCampo)==requireValore)
        {
            for(int i = 0; i < nome.Length; i++)
            {
                UDEA.GameKeys.Set(nome[i],valore[i],campo[i]);   
            }
        }
    }   
}
