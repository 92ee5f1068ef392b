/*
 * Writes a character's maxStats into ten labels: power, stamina, miner speed, wipe-out and luck,
 * then attack, health, defence, critical and avoid.
 */
using UnityEngine;

public class GMInventoryCharacterStatus : MonoBehaviour
{
    public UILabel pow;
    public UILabel ste;
    public UILabel msp;
    public UILabel tir;
    public UILabel luk;

    public UILabel att;
    public UILabel hea;
    public UILabel def;
    public UILabel cri;
    public UILabel avo;

    /// <summary>
    /// Values use the "F1" format, e.g. 12.345 shows as 12.3. A null character instead writes a
    /// plain "0", with no decimal, into every label.
    /// </summary>
    public void SetUI(GMData.Character character)
    {
        if (character != null)
        {
            pow.text = character.maxStats.Power.ToString("F1");
            ste.text = character.maxStats.Stamina.ToString("F1");
            msp.text = character.maxStats.minerSpeed.ToString("F1");
            tir.text = character.maxStats.wipeOut.ToString("F1");
            luk.text = character.maxStats.Luck.ToString("F1");

            att.text = character.maxStats.Attack.ToString("F1");
            hea.text = character.maxStats.Health.ToString("F1");
            def.text = character.maxStats.Defence.ToString("F1");
            cri.text = character.maxStats.Critical.ToString("F1");
            avo.text = character.maxStats.Avoid.ToString("F1");
        }
        else
        {
            pow.text = "0";
            ste.text = "0";
            msp.text = "0";
            tir.text = "0";
            luk.text = "0";

            att.text = "0";
            hea.text = "0";
            def.text = "0";
            cri.text = "0";
            avo.text = "0";
        }
    }
}
