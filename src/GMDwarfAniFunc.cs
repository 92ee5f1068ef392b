/*
 * Sits on a child of a GMDwarf object and relays calls to that dwarf, the spawn pool, the sound
 * manager and the map camera. Start caches the parent GMDwarf, so every method using _dwarf
 * depends on Start having run. PlaySkillEffect triggers the dwarf's mining-skill proc. When the
 * proc fires, it draws the effect named in that skill's data, adding copies on other working
 * members for the skills GetMineSkillClass maps to StaminaRecoveryParty.
 */
using UnityEngine;

public class GMDwarfAniFunc : MonoBehaviour
{
	public Transform MineEffectPosTRS;
	private GMDwarf _dwarf;

	private void Start()
	{
		// The parent must carry GMDwarf; a Mining call made before Start would hit a null _dwarf.
		this._dwarf = base.transform.parent.GetComponent<GMDwarf>();
	}

	public void Mining()
	{
		this._dwarf.Mining();
	}

	public void MiningEffect(string prefabName)
	{
		GMMiningEffect spawn = GMSpawn.GetSpawn<GMMiningEffect>(prefabName);
		if (spawn != null)
		{
			spawn.PlayEffect(this.MineEffectPosTRS.position, true);
		}
	}

	public void PlaySound(string fileName)
	{
		Sound.Manager.PlayEffect(fileName);
	}

	public void PlaySkillEffect()
	{
		// Play() is evaluated last, so the proc is attempted only when both the dwarf and its
		// character exist.
		if (this._dwarf != null && this._dwarf._character != null && this._dwarf._character.mineSkillProc.Play())
		{
			string skillID = this._dwarf._character.characterSkill[0].ID;
			GMData.DwarfSkillData dataDB = GMDBData.instance._dwarfSkillLoader.FindItem(skillID);
			this.EffectDraw(this._dwarf, dataDB);
		}
	}

	public void StopSkillEffect()
	{
		if (this._dwarf != null && this._dwarf._character != null)
		{
			this._dwarf.OnStopMineSkill();
		}
	}

	private void EffectDraw(GMDwarf dwarf, GMData.DwarfSkillData DB)
	{
		string name = "MineEffect/" + DB.baEffect;
		// The first group spawns unparented at the dwarf's current position, the second spawns
		// nothing here, and any other name is parented to the dwarf's transform so it moves with
		// it.
		switch (DB.baEffect)
		{
			case "P_11001":
			case "P_11002":
			case "P_11003":
			case "P_11034":
				MyUtil.UnityResources.Instantiate<Transform>(name, null, dwarf._thisTRS.position);
				break;
			case "P_11031":
			case "P_11032":
			case "P_11033":
				break;
			default:
				MyUtil.UnityResources.Instantiate<Transform>(name, dwarf._thisTRS);
				break;
		}
		// IDs are compared in their stored case, not upper-cased like the battle and tag
		// factories.
		switch (DB.ID)
		{
			case "Char_skill_11021":
			case "Char_skill_11022":
			case "Char_skill_11023":
			case "Char_skill_11024":
			case "Char_skill_11025":
				this.PartyEffect(dwarf, "MineEffect/" + DB.baUIEffect);
				break;
		}
	}

	private void PartyEffect(GMDwarf me, string effect)
	{
		for (int i = 0; i < GMData.Player.party.GetPartyList.Length; i++)
		{
			// Skips empty slots, members without a dwarf, the caster and members flagged
			// isNotWork.
			if (GMData.Player.party.GetPartyList[i] != null && GMData.Player.party.GetPartyList[i].DWARF != null && GMData.Player.party.GetPartyList[i].DWARF != me && !GMData.Player.party.GetPartyList[i].isNotWork)
			{
				MyUtil.UnityResources.Instantiate<Transform>(effect, GMData.Player.party.GetPartyList[i].DWARF._thisTRS);
			}
		}
	}

    public void SnakeCamera()
    {
        GMMapMaker.Instance.SnakeCamera(1f, 1f, null);
    }

    private void TargetMinStamina(GMDwarf me, string effect)
	{
		GMDwarf targetDwarf = null;
		for (int i = 0; i < GMData.Player.party.GetPartyList.Length; i++)
		{
			if (GMData.Player.party.GetPartyList[i] != null && GMData.Player.party.GetPartyList[i].DWARF != null && GMData.Player.party.GetPartyList[i].DWARF != me && !GMData.Player.party.GetPartyList[i].isNotWork)
			{
				if (targetDwarf == null)
				{
					targetDwarf = GMData.Player.party.GetPartyList[i].DWARF;
				}
				else
				{
					// Keeps the member with the lowest absolute current Stamina, not the lowest
					// ratio; on a tie the earlier member stays, because the test is strict.
					targetDwarf = ((targetDwarf._character.currentStats.Stamina > GMData.Player.party.GetPartyList[i].DWARF._character.currentStats.Stamina) ? GMData.Player.party.GetPartyList[i].DWARF : targetDwarf);
				}
			}
		}
		if (targetDwarf != null)
		{
			MyUtil.UnityResources.Instantiate<Transform>(effect, targetDwarf._thisTRS);
		}
	}
}
