/*
 * Static lookup tables turn game values (map numbers, HP ratios, attributes, jobs, grades, tiers
 * and stat types) into sprite names, localization IDs and colors. Per-stage block image sets and
 * mining particle names each live in six subclass instances, created once as static fields.
 * GetBlockImage and GetRandomMiningEffect dispatch on the map number and fall back to stage 1. A
 * block image is chosen first by BLOCK_IMAGE_TYPE and then by which 20% band hp falls into
 * relative to maxHp. AttributeStrongCompare encodes a four-way advantage cycle between attributes.
 */
using UnityEngine;

namespace MyUtil.GMConst {
	public class GMConstData {
		/// <summary>
		/// Created once during type initialization and reused by every call; map numbers 1 to 6
		/// select these in order.
		/// </summary>
		private static GBConstData_Block Stage1Block = new GBConstData_Block_Stage1 ();
		private static GBConstData_Block Stage2Block = new GBConstData_Block_Stage2 ();
		private static GBConstData_Block Stage3Block = new GBConstData_Block_Stage3 ();
		private static GBConstData_Block Stage4Block = new GBConstData_Block_Stage4 ();
		private static GBConstData_Block Stage5Block = new GBConstData_Block_Stage5 ();
		private static GBConstData_Block Stage6Block = new GBConstData_Block_Stage6 ();

		private static GMBlockParticle Stage1Block_Particle = new GMBlockParticle_stage1 ();
		private static GMBlockParticle Stage2Block_Particle = new GMBlockParticle_stage2 ();
		private static GMBlockParticle Stage3Block_Particle = new GMBlockParticle_stage3 ();
		private static GMBlockParticle Stage4Block_Particle = new GMBlockParticle_stage4 ();
		private static GMBlockParticle Stage5Block_Particle = new GMBlockParticle_stage5 ();
		private static GMBlockParticle Stage6Block_Particle = new GMBlockParticle_stage6 ();

		/// <summary>
		/// Maps outside 1 to 6 use stage 1. For example, (2, maxHp 100, hp 70, TYPE_B) goes to
		/// Stage2Block; 70 is not above 80 but is above 60, so the result is "2_2_1".
		/// </summary>
		public static string GetBlockImage(int map, float maxHp, float hp, BLOCK_IMAGE_TYPE ImageType){
			string ReturnImage = null;
			switch (map){
				case 1:
					ReturnImage = Stage1Block.GetBlockImage(maxHp, hp, ImageType);
					break;
				case 2:
					ReturnImage = Stage2Block.GetBlockImage(maxHp, hp, ImageType);
					break;
				case 3:
					ReturnImage = Stage3Block.GetBlockImage(maxHp, hp, ImageType);
					break;
				case 4:
					ReturnImage = Stage4Block.GetBlockImage(maxHp, hp, ImageType);
					break;
				case 5:
					ReturnImage = Stage5Block.GetBlockImage(maxHp, hp, ImageType);
					break;
				case 6:
					ReturnImage = Stage6Block.GetBlockImage(maxHp, hp, ImageType);
					break;
				default:
					ReturnImage = Stage1Block.GetBlockImage(maxHp, hp, ImageType);
					break;
			}
			return ReturnImage;
		}

		/// <summary>
		/// Returns one of the stage's three particle names at random; maps outside 1 to 6 use stage
		/// 1's names.
		/// </summary>
		public static string GetRandomMiningEffect(int map){
			string ReturnEffect = null;
			switch (map){
				case 1:
					ReturnEffect = Stage1Block_Particle.GetImageName();
					break;
				case 2:
					ReturnEffect = Stage2Block_Particle.GetImageName();
					break;
				case 3:
					ReturnEffect = Stage3Block_Particle.GetImageName();
					break;
				case 4:
					ReturnEffect = Stage4Block_Particle.GetImageName();
					break;
				case 5:
					ReturnEffect = Stage5Block_Particle.GetImageName();
					break;
				case 6:
					ReturnEffect = Stage6Block_Particle.GetImageName();
					break;
				default:
					ReturnEffect = Stage1Block_Particle.GetImageName();
					break;
			}
			return ReturnEffect;
		}

		/// <summary>
		/// The fallback name "TILE_STAGE_1" does not follow the "TILE_n_4" pattern of the six stage
		/// cases.
		/// </summary>
		public static string GetMonsterTileImageName(int map){
			switch (map){
				case 1:
					return "TILE_1_4";
				case 2:
					return "TILE_2_4";
				case 3:
					return "TILE_3_4";
				case 4:
					return "TILE_4_4";
				case 5:
					return "TILE_5_4";
				case 6:
					return "TILE_6_4";
				default:
					return "TILE_STAGE_1";
			}
		}
		
		public static BLOCK_IMAGE_TYPE RandomBlockImageType{
			get {
				// Random.Range with int arguments excludes the upper bound, so the result is 0, 1
				// or 2, each with one-third chance, and the switch covers all three.
				switch (Random.Range(0, 3)){
					case 0:	return BLOCK_IMAGE_TYPE.TYPE_A;	
					case 1:	return BLOCK_IMAGE_TYPE.TYPE_B;
					case 2:	return BLOCK_IMAGE_TYPE.TYPE_C;
				}
				return BLOCK_IMAGE_TYPE.TYPE_A;
			}
		}

		/// <summary>
		/// Uses the same strict 20% bands as GBConstData_Block.GetBlockImage, so the returned
		/// height matches the image step. With maxHp 100, hp 50 gives 2; hp exactly 80 is not above
		/// 80, so it gives 4. Any hp at or below 20% gives -4, and that includes zero and negative
		/// hp.
		/// </summary>
		public static float GetDwardHeightOfBlockImageType(float maxHp, float hp){
			if (hp > maxHp * 0.8f){
				return 6f;
			}
			if (hp > maxHp * 0.6f){
				return 4f;
			}
			if (hp > maxHp * 0.4f){
				return 2f;
			}
			if (hp > maxHp * 0.2f){
				return -2f;
			}
			return -4f;
		}

		/// <summary>
		/// Appends the grade number to the prefix: grade 3 gives "GemStone3". GetMineral builds its
		/// name the same way.
		/// </summary>
		public static string GetGemStone(int grade){
			return "GemStone" + grade;
		}

		public static string GetMineral(int grade){
			return "Mineral" + grade;
		}

		/// <summary>
		/// Returns the constant 100 on every read.
		/// </summary>
		public static int ITEM_MAX_COUNT{
			get {return 100;}
		}

		public const string HospitalIconName = "UI_ICON_Damage";							// 병원 아이콘
		public const string HospitalLocalID= "UI_CHAR_HOSPITAL";							// 병원 주석
		public const string ExhaustedIconName = "UI_ICON_Exhausted";						// 피곤 아이콘
		public const string ExhaustedLocalID = "UI_CHAR_EXHAUSTED";							// 피곤 주석

		public static GMData.Attribute RandomAttribute{
			get{
				// The result is 0 to 4, so all five attributes, NONE included, are equally likely.
				switch (Random.Range(0, 5))
				{
					case 0:	return GMData.Attribute.NONE;
					case 1:	return GMData.Attribute.FIRE;
					case 2:	return GMData.Attribute.TREE;
					case 3:	return GMData.Attribute.WATER;
					case 4:	return GMData.Attribute.WIND;
				}
				return GMData.Attribute.NONE;
			}
		}

		public static string AttributeIconName(GMData.Attribute attribute){
			switch (attribute)
			{
				case GMData.Attribute.FIRE:	return "UI_Attribute_Fire";
				case GMData.Attribute.TREE:	return "UI_Attribute_Tree";
				case GMData.Attribute.WATER:	return "UI_Attribute_Water";
				case GMData.Attribute.WIND:	return "UI_Attribute_Wind";
				default:						return "UI_Attribute_None";
			}
		}

		public static string AttributeLocalID(GMData.Attribute attribute){
			switch (attribute)
			{
				case GMData.Attribute.FIRE:	return "UI_ATTRIBUTE_FIRE";
				case GMData.Attribute.TREE:	return "UI_ATTRIBUTE_TREE";
				case GMData.Attribute.WATER:	return "UI_ATTRIBUTE_WATER";
				case GMData.Attribute.WIND:	return "UI_ATTRIBUTE_WIND";
				default:						return "UI_ATTRIBUTE_NONE";
			}
		}

		public static string GetItemDivisiton(GMData.DIVISION_TYPE division){
			switch (division) {
				// Division values not listed below return an empty string rather than a localized
				// one.
				default:						return string.Empty;
				case GMData.DIVISION_TYPE.Low:		return GMLocal.Localize.Text("UI_ITEM_DIVISION_L");
				case GMData.DIVISION_TYPE.Middle:	return GMLocal.Localize.Text("UI_ITEM_DIVISION_M");
				case GMData.DIVISION_TYPE.Greater: return GMLocal.Localize.Text("UI_ITEM_DIVISION_G");
				case GMData.DIVISION_TYPE.Express:	return GMLocal.Localize.Text("UI_ITEM_DIVISION_E");
			}
		}

		/// <summary>
		/// Adds a job-specific base to gemID: WARRIOR 10000, WORKER 20000, CHEF 30000, THIEF 40000.
		/// For example, gem 5 for CHEF gives 30005. Any other job adds 88888.
		/// </summary>
		public static int GetGemAtJob(int gemID, GMData.JOB job){

			switch (job) {
				case GMData.JOB.WORKER: return gemID + 20000;
				case GMData.JOB.WARRIOR: return gemID + 10000;
				case GMData.JOB.CHEF: return gemID + 30000;
				case GMData.JOB.THIEF: return gemID + 40000;
				default:
					return gemID + 88888;
			}
		}

		public static string GradeLocalID(GMData.GRADE grade){
			switch (grade) {
				case GMData.GRADE.NORMAL: return "UI_RECIPE_NORMAL";
				case GMData.GRADE.SPECIAL: return "UI_RECIPE_SPECIAL";
				case GMData.GRADE.LEGEND: return "UI_RECIPE_LEGEND";
				// Grades without a case return the enum name itself.
				default: return grade.ToString();
			}
		}

		public static Color AttributeLabelColor(GMData.Attribute attribute){
			switch (attribute){
				case GMData.Attribute.FIRE:	return Color.red;
				case GMData.Attribute.TREE:	return Color.green;
				case GMData.Attribute.WATER:	return Color.blue;
				case GMData.Attribute.WIND:	return windColor;
				default:					return Color.gray;
			}
		}
		/// <summary>
		/// Static field initializers run during type initialization, before any method of this
		/// class can execute. Declaring this field after AttributeLabelColor, which uses it, is
		/// therefore fine.
		/// </summary>
		private static Color windColor = new Color (0.5f, 0.55f, 0.8f);

		public static string GetJobSpriteName(GMData.JOB type)
		{
			switch (type)
			{
			case GMData.JOB.WORKER:			return "UI_ICON_JOB_Worker_4";
			case GMData.JOB.WARRIOR:		return "UI_ICON_JOB_Warrior_3";
			case GMData.JOB.CHEF:			return "UI_ICON_JOB_Chef_1";	
			case GMData.JOB.THIEF:			return "UI_ICON_JOB_Thief_2";
			default:						return string.Empty;
			}
		}

		/// <summary>
		/// Six names at indexes 0 to 5; the tier getters below clamp into that range.
		/// </summary>
		private static string[] tierLineImageName = new string[]{
			"UI_BTN_Line_1", "UI_BTN_Line_2", "UI_BTN_Line_3", "UI_BTN_Line_4", "UI_BTN_Line_5", "UI_BTN_Line_6"
		};
		
		/// <summary>
		/// Tiers 1 to 7 each have a color, and tier 7 is explicitly white. Any other tier,
		/// including 0, stays at the initial white.
		/// </summary>
		public static Color TierLabelColor(int tier){
			Color color = Color.white;
			
			switch (tier)
			{
			case 1:	color = new Color(0.811f, 0.811f, 0.811f, 1f);	break;
			case 2:	color = new Color(0.666f, 0.984f, 0.168f, 1f);	break;
			case 3:	color = new Color(0.039f, 0.725f, 0.952f, 1f);	break;
			case 4:	color = new Color(0.737f, 0.168f, 1f, 1f);		break;
			case 5:	color = new Color(1f, 0.886f, 0.282f, 1f);		break;
			case 6:	color = new Color(1f, 0f, 0.211f, 1f);			break;
			case 7:	color = new Color(1f, 1f, 1f, 1f);			break;
			}
			return color;
		}

		/// <summary>
		/// Grades without a case keep the initial white.
		/// </summary>
		public static Color GradeLabelColor(GMData.GRADE grade){
			Color color = Color.white;
			
			switch (grade)
			{
			case GMData.GRADE.NORMAL:	color = new Color(1f, 1f, 1f, 1f);	break;
			case GMData.GRADE.SPECIAL:	color = new Color(0.749f, 0.043f, 0.709f, 1f);	break;
			case GMData.GRADE.LEGEND:	color = new Color(0.943f, 0.752f, 0.027f, 1f);		break;
			}
			return color;
		}

		/// <summary>
		/// Clamps tier to 0..5 and indexes from zero, so tier 0 gives "UI_BTN_Line_1", tier 2 gives
		/// "UI_BTN_Line_3", tier -2 gives "UI_BTN_Line_1", and tier 9 gives "UI_BTN_Line_6".
		/// </summary>
		public static string GetTierLineSpriteName(int tier){
			int newTier = Mathf.Max (0, tier);
			newTier = Mathf.Min (newTier ,tierLineImageName.Length - 1);
			return tierLineImageName[newTier];
		}

		private static string[] tierBackImageName_M = new string[]{
			"UI_BG_M_1", "UI_BG_M_2", "UI_BG_M_3", "UI_BG_M_4", "UI_BG_M_5", "UI_BG_M_6"
		};

		private static string[] tierBackImageName_C= new string[]{
			"UI_BG_C_1", "UI_BG_C_2", "UI_BG_C_3", "UI_BG_C_4", "UI_BG_C_5", "UI_BG_C_6"
		};

		/// <summary>
		/// Same zero-based clamp as GetTierLineSpriteName: tier 9 gives "UI_BG_M_6".
		/// </summary>
		public static string GetTierBGSpriteName_M(int tier){
			int newTier = Mathf.Max (0, tier);
			newTier = Mathf.Min (newTier ,tierBackImageName_M.Length - 1);
			return tierBackImageName_M [newTier];
		}

		/// <summary>
		/// Same zero-based clamp: tier 9 gives "UI_BG_C_6".
		/// </summary>
		public static string GetTierBGSpriteName_C(int tier){
			int newTier = Mathf.Max (0, tier);
			newTier = Mathf.Min (newTier ,tierBackImageName_C.Length - 1);
			return tierBackImageName_C[newTier];
		}

		/// <summary>
		/// Builds a name from ID and tier + 1, with that second number raised to at least 1: ID 12
		/// with tier 2 gives "12_T3_0", and tier -5 gives "12_T1_0". The method returns null when
		/// the sprite loader's dictionary lacks the name, and the as cast also yields null if the
		/// entry is not a Sprite.
		/// </summary>
		public static Sprite GetCharacterFaceSprite(int ID, int tier){
			// 캐릭터 초상화를 얻어온다.
			string spriteName = string.Format ("{0}_T{1}_0", ID, Mathf.Max (1, tier + 1));
			if (GMDBData.instance._spriteLoader.GetListToDictionaryData ().ContainsKey(spriteName)) {
				return GMDBData.instance._spriteLoader.GetListToDictionaryData()[spriteName] as Sprite;
			} else {
				return null;
			}
		}

		public static string GetOptionLocalID(GMData.StateType type)
		{
			switch (type)
			{
			case GMData.StateType.POWER:		return "UI_ITEM_POWER";
			case GMData.StateType.STAMINA:	return "UI_ITEM_STAMINA";
			case GMData.StateType.MINE_SPEED:	return "UI_ITEM_MINE_SPEED";	
			case GMData.StateType.TIRED_TIME:	return "UI_ITEM_TIRED_TIME";	
			case GMData.StateType.LUCK:		return "UI_ITEM_LUCK";			
			case GMData.StateType.COIN:		return "UI_ITEM_COIN_DROP_RATE";	
			case GMData.StateType.RAW_DROP:	return "UI_ITEM_MAT_DROP_RATE";	
			case GMData.StateType.GEM_DROP:	return "UI_ITEM_GEM_DROP_RATE";	
			case GMData.StateType.MINERAL:	return "UI_ITEM_MINE_DROP_RATE";	
			case GMData.StateType.ATTACK:		return "UI_ITEM_ATTACK";	
			case GMData.StateType.HP:			return "UI_ITEM_HP";			
			case GMData.StateType.DEF:		return "UI_ITEM_DEF";			
			case GMData.StateType.CRI:		return "UI_ITEM_CRI";			
			case GMData.StateType.DODGE:		return "UI_ITEM_DODGE";			
			}
			// Stat types without a case return the enum name.
			return type.ToString();
		}

		// 속성이 서로 강한지를 파악
		public static int AttributeStrongCompare(GMData.Attribute att1, GMData.Attribute att2){
			if (att1 == att2 || att1 == GMData.Attribute.NONE || att2 == GMData.Attribute.NONE){
				return 0;
			}
			switch (att1) {
				case GMData.Attribute.FIRE:
					if (att2 == GMData.Attribute.WIND){
						return 1;
					} else if (att2 == GMData.Attribute.WATER){
						return -1;
					}
					break;
				case GMData.Attribute.TREE:
					if (att2 == GMData.Attribute.WATER){
						return 1;
					} else if (att2 == GMData.Attribute.WIND){
						return -1;
					}
					break;
				case GMData.Attribute.WATER:
					if (att2 == GMData.Attribute.FIRE){
						return 1;
					} else if (att2 == GMData.Attribute.TREE){
						return -1;
					}
					break;
				case GMData.Attribute.WIND:
					if (att2 == GMData.Attribute.TREE){
						return 1;
					} else if (att2 == GMData.Attribute.FIRE){
						return -1;
					}
					break;
			}
			return 0;
		}
	}

	/// <summary>
	/// Subclasses replace the three five-entry arrays in their constructors. Index 0 is the image
	/// for the highest HP band and index 4 for the lowest.
	/// </summary>
	public abstract class GBConstData_Block{
		protected string[] StageBlockType_A = new string[5];
		protected string[] StageBlockType_B = new string[5];
		protected string[] StageBlockType_C = new string[5];

		/// <summary>
		/// ImageType must be one of the three listed values for an array to be chosen. Example:
		/// maxHp 200 and hp 130; 130 is not above 160 but is above 120, so index 1 is returned. hp
		/// equal to a band edge falls into the lower band.
		/// </summary>
		public string GetBlockImage(float maxHp, float hp, BLOCK_IMAGE_TYPE ImageType){
			string[] SelectedBlockImages = null;

			switch (ImageType)
			{
			case BLOCK_IMAGE_TYPE.TYPE_A:
				SelectedBlockImages = StageBlockType_A;
				break;
			case BLOCK_IMAGE_TYPE.TYPE_B:
				SelectedBlockImages = StageBlockType_B;
				break;
			case BLOCK_IMAGE_TYPE.TYPE_C:
				SelectedBlockImages = StageBlockType_C;
				break;
			}
			
			if (hp > maxHp * 0.8f)
			{
				return SelectedBlockImages[0];
			}
			if (hp > maxHp * 0.6f)
			{
				return SelectedBlockImages[1];
			}
			if (hp > maxHp * 0.4f)
			{
				return SelectedBlockImages[2];
			}
			if (hp > maxHp * 0.2f)
			{
				return SelectedBlockImages[3];
			}
			return SelectedBlockImages[4];
		}
	}

	public class GBConstData_Block_Stage1 : GBConstData_Block{
		public GBConstData_Block_Stage1(){
			// Names follow the form stage_type_step, with types 1 to 3 matching TYPE_A to TYPE_C
			// and steps 0 to 4 matching the HP bands.
			StageBlockType_A = new string[] {"1_1_0", "1_1_1", "1_1_2", "1_1_3", "1_1_4"};
			StageBlockType_B = new string[] {"1_2_0", "1_2_1", "1_2_2", "1_2_3", "1_2_4"};
			StageBlockType_C = new string[] {"1_3_0", "1_3_1", "1_3_2", "1_3_3", "1_3_4"};
		}
	}
	public class GBConstData_Block_Stage2 : GBConstData_Block{
		public GBConstData_Block_Stage2(){
			StageBlockType_A = new string[] {"2_1_0", "2_1_1", "2_1_2", "2_1_3", "2_1_4"};
			StageBlockType_B = new string[] {"2_2_0", "2_2_1", "2_2_2", "2_2_3", "2_2_4"};
			StageBlockType_C = new string[] {"2_3_0", "2_3_1", "2_3_2", "2_3_3", "2_3_4"};
		}
	}
	public class GBConstData_Block_Stage3 : GBConstData_Block{
		public GBConstData_Block_Stage3(){
			StageBlockType_A = new string[] {"3_1_0", "3_1_1", "3_1_2", "3_1_3", "3_1_4"};
			StageBlockType_B = new string[] {"3_2_0", "3_2_1", "3_2_2", "3_2_3", "3_2_4"};
			StageBlockType_C = new string[] {"3_3_0", "3_3_1", "3_3_2", "3_3_3", "3_3_4"};
		}
	}
	public class GBConstData_Block_Stage4 : GBConstData_Block{
		public GBConstData_Block_Stage4(){
			StageBlockType_A = new string[] {"4_1_0", "4_1_1", "4_1_2", "4_1_3", "4_1_4"};
			StageBlockType_B = new string[] {"4_2_0", "4_2_1", "4_2_2", "4_2_3", "4_2_4"};
			StageBlockType_C = new string[] {"4_3_0", "4_3_1", "4_3_2", "4_3_3", "4_3_4"};
		}
	}
	public class GBConstData_Block_Stage5 : GBConstData_Block{
		public GBConstData_Block_Stage5(){
			StageBlockType_A = new string[] {"5_1_0", "5_1_1", "5_1_2", "5_1_3", "5_1_4"};
			StageBlockType_B = new string[] {"5_2_0", "5_2_1", "5_2_2", "5_2_3", "5_2_4"};
			StageBlockType_C = new string[] {"5_3_0", "5_3_1", "5_3_2", "5_3_3", "5_3_4"};
		}
	}
	public class GBConstData_Block_Stage6 : GBConstData_Block{
		public GBConstData_Block_Stage6(){
			StageBlockType_A = new string[] {"6_1_0", "6_1_1", "6_1_2", "6_1_3", "6_1_4"};
			StageBlockType_B = new string[] {"6_2_0", "6_2_1", "6_2_2", "6_2_3", "6_2_4"};
			StageBlockType_C = new string[] {"6_3_0", "6_3_1", "6_3_2", "6_3_3", "6_3_4"};
		}
	}

	/// <summary>
	/// Subclasses replace the base array of three empty entries with their stage's names.
	/// </summary>
	internal class GMBlockParticle{
		protected string[] fileName = new string[3];
		public string GetImageName(){
			// The int Random.Range excludes its upper bound, so each entry of fileName is equally
			// likely and no index runs past the end.
			return fileName[Random.Range(0, fileName.Length)];
		}
	}
	internal class GMBlockParticle_stage1 : GMBlockParticle {
		public GMBlockParticle_stage1(){
			fileName = new string[] {"Mining_1_1", "Mining_1_2", "Mining_1_3"};
		}
	}
	internal class GMBlockParticle_stage2 : GMBlockParticle {
		public GMBlockParticle_stage2(){
			fileName = new string[] {"Mining_2_1", "Mining_2_2", "Mining_2_3"};
		}
	}
	internal class GMBlockParticle_stage3 : GMBlockParticle {
		public GMBlockParticle_stage3(){
			fileName = new string[] {"Mining_3_1", "Mining_3_2", "Mining_3_3"};
		}
	}
	internal class GMBlockParticle_stage4 : GMBlockParticle {
		public GMBlockParticle_stage4(){
			fileName = new string[] {"Mining_4_1", "Mining_4_2", "Mining_4_3"};
		}
	}
	internal class GMBlockParticle_stage5 : GMBlockParticle {
		public GMBlockParticle_stage5(){
			fileName = new string[] {"Mining_5_1", "Mining_5_2", "Mining_5_3"};
		}
	}
	internal class GMBlockParticle_stage6 : GMBlockParticle {
		public GMBlockParticle_stage6(){
			fileName = new string[] {"Mining_6_1", "Mining_6_2", "Mining_6_3"};
		}
	}
}
