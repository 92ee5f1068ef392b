// The animation clips' events, Unity's part: for each animated object, by the script that receives its events
// and the parameters the code sets, the clip it plays (length in seconds, looping or not) and the events that
// clip fires ("time Method [argument]"). The Animator stand-in plays them on the frame loop at Animator.speed.
using System.Collections.Generic;
using System.Globalization;
using GMData;
using UnityEngine;

public static class Clips
{
    public static AnimationClip Of(Animator a)
    {
        var g = a.gameObject;
        int state = a.GetInteger("State");
        if (g.GetComponent<GMDwarfAniFunc>() != null)   // a dwarf in the mine: State 0 mines, SKILL plays the mine skill
            return a.GetBool("SKILL") ? Clip("dwarf skill", 1f, false, "0.3 PlaySkillEffect, 0.9 StopSkillEffect")
                : state == 0 ? Clip("dwarf mining", 1f, true, "0.5 Mining, 0.5 MiningEffect MiningEffect, 0.5 PlaySound Effect_Mine_Pick") : null;
        var fighter = g.GetComponent<GMBattleCharacter>();
        if (fighter != null)
        {
            var dwarf = fighter as GMBattleCharacter_Dwarf;
            switch ((AnimationType)state)
            {
                case AnimationType.DASH: return Clip("dash", 0.6f, false, "0.3 AttackDamaage, 0.6 NextTurn");
                case AnimationType.DAMAGE: return Clip("hurt", 0.4f, false, "0.4 SetState 0");
                case AnimationType.DIE: return Clip("die", 0.8f, false, "0.8 Die");
                case AnimationType.RETURN: return Clip("entry", 0.5f, false, "0.5 SetState 0");
                case AnimationType.SKILL:   // the battle skill: the warrior's and the chef's clips end with CheckedNextTuren
                    if (dwarf == null) return null;
                    bool checks = dwarf._link_player.job == JOB.WARRIOR || dwarf._link_player.job == JOB.CHEF;
                    return Clip("skill " + dwarf._link_player.ID, 0.6f, false, "0.3 OnEffect " + Effect(dwarf, 1) + (checks ? ", 0.6 CheckedNextTuren" : ", 0.6 NextTurn"));
                case AnimationType.TAG_IN:
                    return dwarf == null ? null : Clip("tag " + dwarf._link_player.ID, 0.6f, false,
                        "0.2 TagSkill, 0.3 OnEffect " + Effect(dwarf, 2) + ", 0.5 CheckedTagSkill, 0.6 CheckedNextTuren");
            }
            return null;
        }
        if (g.GetComponent<GMAnimationPopup_func>() != null && state == 0)   // the animation popup's four parts
            switch (g.name)
            {
                case "Battle_Start": return Clip("battle start", 1f, false, "1 BattleStart");
                case "Levelup": return Clip("level up", 1f, false, "1 Open_Level");
                case "Win": return Clip("win", 2.5f, false, "1 Open_Win, 2.5 OnTimer 3");
                case "Lose": return Clip("lose", 1f, false, "1 OnTimer 3");
            }
        if (g.GetComponent<GMMiniGameDwarfAniFunc>() != null && state == 1)   // the mineral minigame's swing
            return Clip("minigame swing", 0.4f, false, "0.2 Mining, 0.4 SetState 0");
        if (g.GetComponent<GMChest>() != null && a.GetBool("LIGHT"))
            return Clip("chest light", 1f, false, "1 LightOff");
        return null;
    }

    /// <summary>The battle effect a dwarf's clip shows for its skill in slot i.</summary>
    static string Effect(GMBattleCharacter_Dwarf dwarf, int i)
    {
        var skill = GMDBData.instance._dwarfSkillLoader.FindItem(dwarf._link_player.characterSkill[i].ID);
        return skill == null || skill.baEffect == "" ? "-" : skill.baEffect;
    }

    static readonly Dictionary<string, AnimationClip> made = new Dictionary<string, AnimationClip>();

    static AnimationClip Clip(string name, float length, bool loop, string events)
    {
        AnimationClip c;
        if (made.TryGetValue(name, out c)) return c;
        made[name] = c = new AnimationClip { length = length, isLooping = loop };
        foreach (var e in events.Split(','))
        {
            var part = e.Trim().Split(' ');
            int n;
            c.events.Add(new AnimationEvent
            {
                time = float.Parse(part[0], CultureInfo.InvariantCulture), functionName = part[1],
                parameter = part.Length < 3 ? null : int.TryParse(part[2], out n) ? (object)n : part[2],
            });
        }
        return c;
    }
}
