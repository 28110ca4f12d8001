/*
 * Holds game-wide enums, tunable static values and lookup helpers that scenes share through static
 * state. The path helpers read the shared CURRENT_STAGE_INDEX to pick prefab folders. The
 * play-eligibility, goal-stage, affordability and charge helpers each check
 * ServerUserData.Instance; when it exists they hand off to a _SERVER twin that reads server-held
 * fields, and otherwise they read LocalUserData. ChargeItem first asks the matching isReachMaximum
 * variant whether the grant would reach a cap, and only then adds the shop table's GoodsCnt_i
 * amount or sets a bought flag. The stat lookups turn an upgrade level into power, speed or delay,
 * scaled by the equipped missile.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
 

using System;
using System.Security.Cryptography;
 

/// <summary>
/// Every member is static, so values written by one caller are seen by every other caller for the
/// life of the process.
/// </summary>
public class UtilitySetting {
 
   /// <summary>
   /// The values are implicit, so inserting a member renumbers every member after it. NONE (0) and
   /// MAX sit at the two ends of the real entries.
   /// </summary>
   public enum E_SCENE_TYPE
   {
		NONE = 0,
		CI,
		PATCH,
		TITLE,	
		TUTORIAL,
		LOBBY,	
		GAME,
		MAX,		
   }

   /// <summary>
   /// The members are numbered implicitly from NONE = 0. Inserting a state shifts every later
   /// value, including any that have been stored or compared as integers.
   /// </summary>
   public enum E_GAME_STATE
   {
      NONE = 0,
	  INITIALIZE,
      READY, 
      PLAY,
      FAIL,
      SUCCESS,
      RESULT,
      PAUSE,
      RESET,
      MAX,
   }
   
   /// <summary>
   /// ONE = 1 and TWO = 2, so a member's numeric value equals the button count it names.
   /// </summary>
   public enum E_POPUP_BTNTYPE{
   		NONE = 0,
		ONE,
		TWO,
		MAX,
   }
	
	/// <summary>
	/// Implicit numbering as in the other enums: PLAY = 1, STOP = 2, RESULT = 3 and MAX = 4.
	/// </summary>
	public enum E_TUTORIAL_STATE {
		NONE = 0,
		PLAY,
		STOP,
		RESULT,
		MAX,	
	};

	// 상점 상품 키 (ShopLowData Index_b)
	public enum E_GOODS {
		/// <summary>
		/// CP..CH take the values 1 to 5. These match the stat cases 1 to 5 in ChargeItem and
		/// isReachMaximum.
		/// </summary>
		CP = 1,
		CS,
		MS,
		MD,
		CH,
		/// <summary>
		/// The explicit 9 skips 6 to 8. Those keys are the missile goods that GoodsIndex and
		/// ChargeItem handle by number. ADS then becomes 10 and LEAF_1..LEAF_3 become 11 to 13.
		/// </summary>
		KEY = 9,
		ADS,
		LEAF_1,
		LEAF_2,
		LEAF_3,
		/// <summary>
		/// COIN_NORMAL_1 lands on 14 and COIN_NORMAL_6 on 19, the same range the coin cases in
		/// isReachMaximum cover.
		/// </summary>
		COIN_NORMAL_1,
		COIN_NORMAL_2,
		COIN_NORMAL_3,
		COIN_NORMAL_4,
		COIN_NORMAL_5,
		COIN_NORMAL_6,
		/// <summary>
		/// The explicit 25 leaves 20 to 24 without names here. ChargeItem and both isReachMaximum
		/// variants treat those numbers as leaf goods.
		/// </summary>
		COIN_SPECIAL = 25,
	};

	/// <summary>
	/// These are plain int constants rather than an enum, so callers compare them with raw shop
	/// indices without a cast. Values 1 to 5 coincide with E_GOODS CP..CH, and 6 and 7 are the
	/// missile goods that ChargeItem toggles.
	/// </summary>
	public static class GoodsIndex {
		public const int SHOP_CHARACTERPOWER = 1;
		public const int SHOP_CHARACTERSPEED = 2;
		public const int SHOP_MISSILESPEED = 3;
		public const int SHOP_MISSILEDELAY = 4;
		public const int SHOP_CHARACTERHEART = 5;
		public const int SHOP_3WAYMISSILE = 6;
		public const int SHOP_CANNONMISSILE = 7;
	};

	// ShopLowData ConsumableType_b
	public enum E_ITEM_BUYING_TYPE {
		/// <summary>
		/// COIN = 0 and LEAF = 1 are the only values IsEnoughBuying checks against a balance. Any
		/// other value, STRAW included, is reported as affordable.
		/// </summary>
		COIN = 0,
		LEAF,
		STRAW,
	};

	/// <summary>
	/// The values start at 0, so LEFT is the default value of an uninitialised field of this type.
	/// </summary>
	public enum E_CONTROLLER_TYPE {
		LEFT = 0,
		RIGHT,
	};

	public enum E_PAUSEOPTIONBTN_TYPE {
		VIBRATE = 0,
		MUSIC,
	};

	public enum E_LANDING {
		ENTERED = 0,
		STAY,
	};

	public enum E_HIT {
		ENTERED = 0,
		STAY,
	};

	// MissilePatternLowData Direction_b
	public enum E_MISSILE_SHOOT_DIR {
		/// <summary>
		/// The numbering starts at 1, so a zero read from table data matches no member.
		/// </summary>
		HORIZON = 1,
		VERTICAL,
	};

	// CharacterLowData CharType_b
	public enum E_CHARACTER_TYPE {
		/// <summary>
		/// NORMAL is pinned to 1, so a zero type value read from data matches no member.
		/// </summary>
		NORMAL = 1,
	};

	/// <summary>
	/// These are int constants in a static class rather than enum members, so they can be passed
	/// straight to int parameters.
	/// </summary>
	public static class E_ACHIVEMENT_UPDATE_TYPE {
		public const int ACH_SPECIAL_MISSILE = 2;
	};

	public static class E_STAT_TYPE {
		public const int LOBBY_POPUP = 0;
	};

	/// <summary>
	/// REVIEW = 0 and DONATION = 1 are plain ints, so callers can switch on them directly.
	/// </summary>
	public static class E_REVIEW_OPEN_TYPE {
		public const int REVIEW = 0;
		public const int DONATION = 1;
	};

	public enum E_AVOIDTIMER_TYPE {
		BACK_INTERSTITIAL = 1,
	};
	
	// 1) NonEssential
	public static string SCENE_ROOT_PREFABS_PATH = "UI/Prefabs/{0}/{1}";
	/// <summary>
	/// This is read once, when the class is first initialised. Later changes to Time.timeScale do
	/// not update this copy.
	/// </summary>
	public static float GLOBAL_TIME_SCALE = UnityEngine.Time.timeScale;
	/// <summary>
	/// Gates SetDebugLog. While false, messages passed there are dropped.
	/// </summary>
	public static bool IsDebugEnable = false;
	/// <summary>
	/// Gates SetServerDebugLog independently of IsDebugEnable.
	/// </summary>
	public static bool IsServerDebugEnable = false;
	
	/// <summary>
	/// An example of the multiplier calculateHeartScore uses: with 300 and 3 hearts it returns 3 ×
	/// 20 × 300 = 18000.
	/// </summary>
	public static int DefaultTimeScore = 300;
	public static float DefaultLimitTime = 1f;
	
	// 2) Asset Bundle
	public static string authURL = "http://203.0.113.84:8080/projectL/";
	public static string updateurl = "http://203.0.113.84:8080/projectL/upload_file.php";
	public static string updateurl_dev = "http://203.0.113.84:8080/projectL/upload_file.php";
	public static string assetdir = "/Script/DataBase/AssetBundles/";
	public static string updatejsonname = "Assetbundle_Database_Update.json";
 
 	// 3) Network
	public static string SERVER_URL = "http://game-server.example/";
	/// <summary>
	/// GetGameName builds its result from a literal "LostHearts_" prefix and does not read this
	/// field, so renaming needs both places changed.
	/// </summary>
	public static string GAME_NAME = "LostHearts";		
	/// <summary>
	/// Initialised from the device clock at class initialisation, not from the server. It holds
	/// that value until something assigns it.
	/// </summary>
	public static DateTime _currentServerTime = System.DateTime.Now;
	
	// 4) Game
	public static int MAX_HERO_MISSILE_CNT = 60;
	public static int MAX_ORGAN_CNT = 15;
	/// <summary>
	/// Shared selector read by GetCurrSelectStageDataPath, GetCurrSelectStageEnemyDataPath and
	/// IsExceptionalStage. 1 is the tutorial slot, 2 to 18 are the story and numbered stages, and
	/// 19 to 33 are the dark variants. Any other value makes the path helpers return an empty
	/// string.
	/// </summary>
	public static int CURRENT_STAGE_INDEX = 1;	
	
	public static float TimeScale = 1.0f; // 타임 스케일 테스트할때 바꿔줌
	/// <summary>
	/// 0.02 is Unity's default fixed timestep, which is 50 physics steps per second.
	/// </summary>
	public static float FixedUpdateTimeScale = 0.02f;
	
	public static bool _isTestMode = false; // 테스트모드일때 제어 조건 처리	
	public static bool _isTutorialEnd; // 어떤 옵션에선 강제로 진행되지 않게 하려는 테스트옵션
	
	/// <summary>
	/// Upper clamp applied by both GetTodayClearGoalStageIndex variants when they advance the goal
	/// on a new day.
	/// </summary>
	public static int MAX_STAGE_INDEX = 15; // 정식 플레이스테이지 갯수 (튜토리얼 빼고)
	public static int MAX_EPISODE_LENGTH = 7; // 정식 에피소드 갯수
	public static int MAX_ORGAN_LENGTH = 8; // 정식 메모리 갯수
	/// <summary>
	/// The isReachMaximum checks refuse any grant whose result would be greater than or equal to
	/// this value. Charging can therefore raise coins to at most 999,999.
	/// </summary>
	public static int MAX_COIN_CNT = 1000000;
	/// <summary>
	/// Used with &gt;= in isReachMaximum, so leaf grants can bring the count to at most 998.
	/// </summary>
	public static int MAX_LEAF_CNT = 999;
	/// <summary>
	/// Stat grants are refused once current + amount &gt;= 8, so the highest level reachable by
	/// charging is 7. The stat tables below define values only up to level 7.
	/// </summary>
	public static int MAX_STAT_CNT = 8;
	/// <summary>
	/// Heart grants are refused once the result would reach 9, so charging can raise the heart
	/// count to at most 8.
	/// </summary>
	public static int MAX_HEART_CNT = 9;
	public static int GameEndNextFlowIndex = -1;
	public static string openStoryObjName = string.Empty;	
	
	public static bool isActiveDaySpine = true;
	public static bool IsPossibleToRise = true;	
	
	public static float MAX_COLOR_SCALE = 255f;
	
	public static int BossClearScore = 100;
	public static int MonsterClearScore = 10;
	public static int MonsterClearCnt = 0;
	
	//광고 화면 표시 카운트 세기
	public static int MAX_EVENTPOPUP_ACTIVECNT = 3;	
	
	//스테이지 클리어 여부
	public static bool IS_STAGE_CLEAR = false;
	
	//Google Play Login 실패 횟수 카운팅	
	public static int TRY_LOGIN_CNT = 3;	

	//플레이 횟수 카운팅
	public static int USE_KEY_CNT = 0;
	
	//플레이 횟수 카운팅
	public static int PLAY_GAME_CNT = 0;

	//리 로그인 if true
	public static bool RE_LOGINSTATE = false;

	/// <summary>
	/// Fits a fixed target aspect into the screen by shrinking the camera's normalised viewport
	/// rect and centring it. It returns window_ratio / target_ratio. Example: 1024×768 gives 1.333
	/// / 1.778 = 0.75, which takes the letterbox path. Example: 2560×1080 gives 2.370 / 1.778 =
	/// 1.333, which takes the pillarbox path. A return value of exactly 1 means the aspects match,
	/// and the camera gets the full rect through the else branch.
	/// </summary>
	public static float AdjustCamRect(Camera cam, float targetWitdth = 1280, float targetHeight = 720) {
		float target_ratio = targetWitdth / targetHeight; //1.77777777777777777777777777778
		float window_ratio = (float)Screen.width / (float)Screen.height; //target_ratio보다 해상도 크면 레터박스된, 작으면 필러박스된
		float scale_height = window_ratio / target_ratio;
		// The screen is narrower than the target. Full width is kept and the height is reduced.
		// With 0.75 the rect becomes height 0.75 at y 0.125, leaving equal bars above and below.
		if (scale_height < 1f) //Letter
		{			
			Rect rect = cam.rect;
			rect.width = 1f;
			rect.height = scale_height;
			rect.x = 0f;
			rect.y = (1f - scale_height) / 2f;			
			cam.rect = rect;		
		}
		else //Pillar
		{
			// The screen is wider than the target. With scale_height 1.333 the width becomes 0.75
			// at x 0.125, leaving equal bars left and right.
			float scalewidth = 1f / scale_height;
			
			Rect rect = cam.rect;
			rect.width = scalewidth;
			rect.height = 1f;
			rect.x = (1f - scalewidth) / 2f;
			rect.y = 0f;			
			cam.rect = rect;
		}
		return scale_height;
	}

	/// <summary>
	/// The message string is built by the caller even when logging is off. Only the Debug.Log call
	/// is skipped.
	/// </summary>
	public static void SetDebugLog(string str)
	{
		if(IsDebugEnable)
			Debug.Log(str);
	}
	
	public static void SetServerDebugLog(string str)
	{
		if(IsServerDebugEnable)
			Debug.Log(str);
	}
		
	/// <summary>
	/// Despite the name, this returns viewport coordinates: x and y from 0 to 1 across the view,
	/// and z as the distance from the camera. It needs a camera tagged MainCamera, because
	/// Camera.main is null without one.
	/// </summary>
	public static Vector3 ToScrrenPos(Vector3 worldPos)	{
		return Camera.main.WorldToViewportPoint(worldPos);
	}

	/// <summary>
	/// Returns a format string whose {0} the caller fills with a prefab name. Indices 4 to 18 map
	/// to folders 01 to 15 (index − 3). Dark indices 19 to 33 reuse those same folders (index −
	/// 18), so a dark stage loads the same stage prefabs as its normal counterpart. Unlisted
	/// indices fall to default and return an empty string.
	/// </summary>
	public static string GetCurrSelectStageDataPath()
	{
		string path = string.Empty;
		
		switch(CURRENT_STAGE_INDEX)
		{
			case 1: // tutorial	
				path = "Prefabs/Stage/tutorial/{0}";
				break;
			case 2: // prologue
				path = "Prefabs/Stage/ep01/{0}";
				break;
			case 3: // ep02
				path = "Prefabs/Stage/ep02/{0}";
				break;
			case 4: // 01
				path = "Prefabs/Stage/01/{0}";
				break;
			case 5: // 02
				path = "Prefabs/Stage/02/{0}";
				break;
			case 6: // 03
				path = "Prefabs/Stage/03/{0}";
				break;
			case 7: // 04
				path = "Prefabs/Stage/04/{0}";
				break;
			case 8: // 05
				path = "Prefabs/Stage/05/{0}";
				break;
			case 9: // 06
				path = "Prefabs/Stage/06/{0}";
				break;
			case 10: // 07
				path = "Prefabs/Stage/07/{0}";
				break;
			case 11: // 08
				path = "Prefabs/Stage/08/{0}";
				break;
			case 12: // 09
				path = "Prefabs/Stage/09/{0}";
				break;
			case 13: // 10
				path = "Prefabs/Stage/10/{0}";
				break;
			case 14: // 11
				path = "Prefabs/Stage/11/{0}";
				break;
			case 15: // 12
				path = "Prefabs/Stage/12/{0}";
				break;
			case 16: // 13
				path = "Prefabs/Stage/13/{0}";
				break;
			case 17: // 14
				path = "Prefabs/Stage/14/{0}";
				break;
			case 18: // 15
				path = "Prefabs/Stage/15/{0}";
				break;
			case 19: // Dark 01
				path = "Prefabs/Stage/01/{0}";
				break;
			case 20: // Dark 02
				path = "Prefabs/Stage/02/{0}";
				break;
			case 21: // Dark 03
				path = "Prefabs/Stage/03/{0}";
				break;
			case 22: // Dark 04
				path = "Prefabs/Stage/04/{0}";
				break;
			case 23: // Dark 05
				path = "Prefabs/Stage/05/{0}";
				break;
			case 24: // Dark 06
				path = "Prefabs/Stage/06/{0}";
				break;
			case 25: // Dark 07
				path = "Prefabs/Stage/07/{0}";
				break;
			case 26: // Dark 08
				path = "Prefabs/Stage/08/{0}";
				break;
			case 27: // Dark 09
				path = "Prefabs/Stage/09/{0}";
				break;
			case 28: // Dark 10
				path = "Prefabs/Stage/10/{0}";
				break;
			case 29: // Dark 11
				path = "Prefabs/Stage/11/{0}";
				break;
			case 30: // Dark 12
				path = "Prefabs/Stage/12/{0}";
				break;
			case 31: // Dark 13
				path = "Prefabs/Stage/13/{0}";
				break;
			case 32: // Dark 14
				path = "Prefabs/Stage/14/{0}";
				break;
			case 33: // Dark 15
				path = "Prefabs/Stage/15/{0}";
				break;
			default:
				break;
		}	
		
		return path;
	}
	
	/// <summary>
	/// Chooses a folder by CURRENT_STAGE_INDEX and a subfolder by type. Type 0 selects Boss; every
	/// other value, negatives included, selects Monster. Unlike the stage-data path, dark indices
	/// 19 to 33 point to separate Enemy_forDark folders 01 to 15 (index − 18). Unlisted indices
	/// return an empty string.
	/// </summary>
	public static string GetCurrSelectStageEnemyDataPath(int type)
	{
		string path = string.Empty;
		
		switch(CURRENT_STAGE_INDEX)
		{
			case 1: // tutorial
					if(type == 0)
						path = "Prefabs/Enemy/tutorial/Boss/{0}";
					else
						path = "Prefabs/Enemy/tutorial/Monster/{0}";
				break;
			case 2: // prologue
				if(type == 0)
							path = "Prefabs/Enemy/ep01/Boss/{0}";
						else
							path = "Prefabs/Enemy/ep01/Monster/{0}";
				break;
			case 3: // ep02
				if(type == 0)
							path = "Prefabs/Enemy/ep02/Boss/{0}";
						else
							path = "Prefabs/Enemy/ep02/Monster/{0}";
				break;
			case 4: // 01
				if(type == 0)
							path = "Prefabs/Enemy/01/Boss/{0}";
						else
							path = "Prefabs/Enemy/01/Monster/{0}";
				break;
			case 5: // 02
				if(type == 0)
							path = "Prefabs/Enemy/02/Boss/{0}";
						else
							path = "Prefabs/Enemy/02/Monster/{0}";
				break;
			case 6: // 03
				if(type == 0)
							path = "Prefabs/Enemy/03/Boss/{0}";
						else
							path = "Prefabs/Enemy/03/Monster/{0}";
				break;
			case 7: // 04
				if(type == 0)
							path = "Prefabs/Enemy/04/Boss/{0}";
						else
							path = "Prefabs/Enemy/04/Monster/{0}";
				break;
			case 8: // 05
				if(type == 0)
							path = "Prefabs/Enemy/05/Boss/{0}";
						else
							path = "Prefabs/Enemy/05/Monster/{0}";
				break;
			case 9: // 06
				if(type == 0)
							path = "Prefabs/Enemy/06/Boss/{0}";
						else
							path = "Prefabs/Enemy/06/Monster/{0}";
				break;
			case 10: // 07
				if(type == 0)
							path = "Prefabs/Enemy/07/Boss/{0}";
						else
							path = "Prefabs/Enemy/07/Monster/{0}";
				break;
			case 11: // 08
				if(type == 0)
							path = "Prefabs/Enemy/08/Boss/{0}";
						else
							path = "Prefabs/Enemy/08/Monster/{0}";
				break;
			case 12: // 09
				if(type == 0)
							path = "Prefabs/Enemy/09/Boss/{0}";
						else
							path = "Prefabs/Enemy/09/Monster/{0}";
				break;
			case 13: // 10
				if(type == 0)
							path = "Prefabs/Enemy/10/Boss/{0}";
						else
							path = "Prefabs/Enemy/10/Monster/{0}";
				break;
			case 14: // 11
				if(type == 0)
							path = "Prefabs/Enemy/11/Boss/{0}";
						else
							path = "Prefabs/Enemy/11/Monster/{0}";
				break;
			case 15: // 12
				if(type == 0)
							path = "Prefabs/Enemy/12/Boss/{0}";
						else
							path = "Prefabs/Enemy/12/Monster/{0}";
				break;
			case 16: // 13
				if(type == 0)
							path = "Prefabs/Enemy/13/Boss/{0}";
						else
							path = "Prefabs/Enemy/13/Monster/{0}";
				break;
			case 17: // 14
				if(type == 0)
							path = "Prefabs/Enemy/14/Boss/{0}";
						else
							path = "Prefabs/Enemy/14/Monster/{0}";
				break;
			case 18: // 15
				if(type == 0)
							path = "Prefabs/Enemy/15/Boss/{0}";
						else
							path = "Prefabs/Enemy/15/Monster/{0}";
				break;
			case 19: // Dark 01
				if(type == 0)
							path = "Prefabs/Enemy_forDark/01/Boss/{0}";
						else
							path = "Prefabs/Enemy_forDark/01/Monster/{0}";
				break;
			case 20: // Dark 02
				if(type == 0)
							path = "Prefabs/Enemy_forDark/02/Boss/{0}";
						else
							path = "Prefabs/Enemy_forDark/02/Monster/{0}";
				break;
			case 21: // Dark 03
				if(type == 0)
							path = "Prefabs/Enemy_forDark/03/Boss/{0}";
						else
							path = "Prefabs/Enemy_forDark/03/Monster/{0}";
				break;
			case 22: // Dark 04
				if(type == 0)
							path = "Prefabs/Enemy_forDark/04/Boss/{0}";
						else
							path = "Prefabs/Enemy_forDark/04/Monster/{0}";
				break;
			case 23: // Dark 05
				if(type == 0)
							path = "Prefabs/Enemy_forDark/05/Boss/{0}";
						else
							path = "Prefabs/Enemy_forDark/05/Monster/{0}";
				break;
			case 24: // Dark 06
				if(type == 0)
							path = "Prefabs/Enemy_forDark/06/Boss/{0}";
						else
							path = "Prefabs/Enemy_forDark/06/Monster/{0}";
				break;
			case 25: // Dark 07
				if(type == 0)
							path = "Prefabs/Enemy_forDark/07/Boss/{0}";
						else
							path = "Prefabs/Enemy_forDark/07/Monster/{0}";
				break;
			case 26: // Dark 08
				if(type == 0)
							path = "Prefabs/Enemy_forDark/08/Boss/{0}";
						else
							path = "Prefabs/Enemy_forDark/08/Monster/{0}";
				break;
			case 27: // Dark 09
				if(type == 0)
							path = "Prefabs/Enemy_forDark/09/Boss/{0}";
						else
							path = "Prefabs/Enemy_forDark/09/Monster/{0}";
				break;
			case 28: // Dark 10
				if(type == 0)
							path = "Prefabs/Enemy_forDark/10/Boss/{0}";
						else
							path = "Prefabs/Enemy_forDark/10/Monster/{0}";
				break;
			case 29: // Dark 11
				if(type == 0)
							path = "Prefabs/Enemy_forDark/11/Boss/{0}";
						else
							path = "Prefabs/Enemy_forDark/11/Monster/{0}";
				break;
			case 30: // Dark 12
				if(type == 0)
							path = "Prefabs/Enemy_forDark/12/Boss/{0}";
						else
							path = "Prefabs/Enemy_forDark/12/Monster/{0}";
				break;
			case 31: // Dark 13
				if(type == 0)
							path = "Prefabs/Enemy_forDark/13/Boss/{0}";
						else
							path = "Prefabs/Enemy_forDark/13/Monster/{0}";
				break;
			case 32: // Dark 14
				if(type == 0)
							path = "Prefabs/Enemy_forDark/14/Boss/{0}";
						else
							path = "Prefabs/Enemy_forDark/14/Monster/{0}";
				break;
			case 33: // Dark 15
				if(type == 0)
							path = "Prefabs/Enemy_forDark/15/Boss/{0}";
						else
							path = "Prefabs/Enemy_forDark/15/Monster/{0}";
				break;
			default:
				break;
		}	
		
		return path;
	}
		
	/// <summary>
	/// Returns only the suffix after the prefix described below. Index 0 gives "01_0", 1 gives
	/// "01_2", and each index n from 2 to 15 gives n with two digits plus "_2" (for example 9 gives
	/// "09_2"). Values outside 0 to 15 return an empty string.
	/// </summary>
	public static string GetCurrActiveSpineName(int currClearStageIndex)
	{
		//cello_parla_01_XXX => 01 : 현재 분류, XXX : 시나리오+게임클리어
		string currActiveSpine = string.Empty;
		switch(currClearStageIndex)
		{
			case 0: // 01 / 0(튜토리얼)
					currActiveSpine = "01_0";
				break;
			case 1: // 02 / 프롤로그
					currActiveSpine = "01_2"; 				
				break;
			case 2: // 03 / 에피소드2
					currActiveSpine = "02_2";
				break;	
			case 3: // 04 / 에피소드3
					currActiveSpine = "03_2";
				break;	
			case 4: // 05 / 에피소드4
					currActiveSpine = "04_2";
				break;	
			case 5: // 06 / 에피소드5
					currActiveSpine = "05_2";
				break;	
			case 6: // 07 / 에피소드6
					currActiveSpine = "06_2";
				break;	
			case 7: // 08 / 에피소드7
					currActiveSpine = "07_2";
				break;	
			case 8: // 09 / 01스테이지 
					currActiveSpine = "08_2";
				break;	
			case 9: // 10 / 02스테이지 
					currActiveSpine = "09_2";
				break;	
			case 10: // 11 / 03스테이지 
					currActiveSpine = "10_2";
				break;	
			case 11: // 12 / 04스테이지 
					currActiveSpine = "11_2";
				break;	
			case 12: // 13 / 05스테이지 
					currActiveSpine = "12_2";
				break;	
			case 13: // 14 / 06스테이지 
					currActiveSpine = "13_2";
				break;	
			case 14: // 14 / 07스테이지 
					currActiveSpine = "14_2";
				break;	
			case 15: // 13 / 08스테이지 
					currActiveSpine = "15_2";
				break;	
			default:
				break;
		}
		
		return currActiveSpine;
	}
	
	/// <summary>
	/// Same index range and numbering as GetCurrActiveSpineName, but the suffix ends in "_1". Index
	/// 0 still gives "01_0", and 5 gives "05_1". Values outside 0 to 15 give an empty string.
	/// </summary>
	public static string GetCurrAcitveSpineGameClear(int currclearStageIndex)
	{
		//cello_parla_02_XXX => 02 : 게임클리어, XXX : 시나리오+게임클리어
		string currActiveSpine = string.Empty;
		switch(currclearStageIndex)
		{
			case 0: // 01 / 0(튜토리얼)
					currActiveSpine = "01_0";
				break;
			case 1: // 02 / 프롤로그
					currActiveSpine = "01_1"; 				
				break;
			case 2: // 03 / 에피소드2
					currActiveSpine = "02_1";
				break;	
			case 3: // 04 / 에피소드3
					currActiveSpine = "03_1";
				break;	
			case 4: // 05 / 에피소드4
					currActiveSpine = "04_1";
				break;	
			case 5: // 06 / 에피소드5
					currActiveSpine = "05_1";
				break;	
			case 6: // 07 / 에피소드6
					currActiveSpine = "06_1";
				break;	
			case 7: // 08 / 에피소드7
					currActiveSpine = "07_1";
				break;	
			case 8: // 09 / 01스테이지 
					currActiveSpine = "08_1";
				break;	
			case 9: // 10 / 02스테이지 
					currActiveSpine = "09_1";
				break;	
			case 10: // 11 / 03스테이지 
					currActiveSpine = "10_1";
				break;	
			case 11: // 12 / 04스테이지 
					currActiveSpine = "11_1";
				break;	
			case 12: // 13 / 05스테이지 
					currActiveSpine = "12_1";
				break;	
			case 13: // 14 / 06스테이지 
					currActiveSpine = "13_1";
				break;	
			case 14: // 14 / 07스테이지 
					currActiveSpine = "14_1";
				break;	
			case 15: // 13 / 08스테이지 
					currActiveSpine = "15_1";
				break;	
			default:
				break;
		}
		
		return currActiveSpine;
	}
	
	/// <summary>
	/// Indices 0 to 10 map to index + 1 with a "_0" suffix (for example 3 gives "04_0"). Index 11
	/// gives "06_1". Indices 12 to 15 map to the index itself with "_0". Values outside 0 to 15
	/// give an empty string.
	/// </summary>
	public static string GetCurrActiveSpineDungeonSelect(int currClearStageIndex)
	{
		//cello_parla_03_XXX => 03 : 던전선택, XXX : 시나리오+게임클리어
		string currActiveSpine = string.Empty;
		switch(currClearStageIndex)
		{
			case 0: // 01 / 0(튜토리얼)
					currActiveSpine = "01_0";
				break;
			case 1: // 02 / 프롤로그
					currActiveSpine = "02_0"; 				
				break;
			case 2: // 03 / 에피소드2
					currActiveSpine = "03_0";
				break;	
			case 3: // 04 / 에피소드3
					currActiveSpine = "04_0";
				break;	
			case 4: // 05 / 에피소드4
					currActiveSpine = "05_0";
				break;	
			case 5: // 06 / 에피소드5
					currActiveSpine = "06_0";
				break;	
			case 6: // 07 / 에피소드6
					currActiveSpine = "07_0";
				break;	
			case 7: // 08 / 에피소드7
					currActiveSpine = "08_0";
				break;	
			case 8: // 09 / 01스테이지 
					currActiveSpine = "09_0";
				break;	
			case 9: // 10 / 02스테이지 
					currActiveSpine = "10_0";
				break;	
			case 10: // 11 / 03스테이지 
					currActiveSpine = "11_0";
				break;	
			case 11: // 06 / 04스테이지 
					currActiveSpine = "06_1";
				break;	
			case 12: // 13 / 05스테이지 
					currActiveSpine = "12_0";
				break;	
			case 13: // 14 / 06스테이지 
					currActiveSpine = "13_0";
				break;	
			case 14: // 14 / 07스테이지 
					currActiveSpine = "14_0";
				break;	
			case 15: // 13 / 08스테이지 
					currActiveSpine = "15_0";
				break;	
			default:
				break;
		}
		
		return currActiveSpine;
	}
	
	/// <summary>
	/// Returns true only for CURRENT_STAGE_INDEX 1, the slot the path helpers treat as the
	/// tutorial.
	/// </summary>
	public static bool IsExceptionalStage()
	{
	 	if(CURRENT_STAGE_INDEX == 1)
			return true;
		
		return false;
	}

	/// <summary>
	/// Returns 0 to reject, 1 to play, or 2 to send the player to the item-key shop. When a server
	/// session exists the whole decision comes from the server twin. Otherwise boss mode always
	/// plays, and stage selection is gated by LocalUserData.LastClearScenarioStageIndex and by
	/// whether today's date string matches the stored last-play date.
	/// </summary>
	public static int IsPossibletoPlayStage(bool isBossMode, int currSelectStageIndex)
	{
		int reason = -1; // 0 : Reject, 1 : Process Play, 2 : OpenShop ItemKey
		
		if(ServerUserData.Instance != null) {
			reason = IsPossibletoPlayStage_SERVER(isBossMode, currSelectStageIndex);
			return reason;
		}
		
		if(isBossMode){ // Not Test Mode - Normal Procedure
			reason = 1;
		}else{ // Stage - Default Mode			
			// The format is year_month_day without zero padding, so a single-digit month stays one
			// digit. GetLastPlayDate must store exactly this format for the same-day comparison to
			// match.
			var strdate = String.Format("{0}_{1}_{2}",  System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
 
			// Stages 1 and 2 always open. Stage 3 needs a last cleared scenario index of at least
			// 2.
			if(currSelectStageIndex == 1 || currSelectStageIndex == 2 || currSelectStageIndex == 3) // 튜토리얼, 프롤로그, 에피소드2
			{
				if(currSelectStageIndex <= 2) // 튜토리얼, 프롤로그는 일단 그냥 입장 가능
				{
					reason = 1;
				}
				else if(currSelectStageIndex == 3) // 에피소드2 전 체크
				{
					if(LocalUserData.Instance.LastClearScenarioStageIndex < 2)
						reason = 0;
					else // Clear
						reason = 1;
				}
			}	
			else // 게임 입장
			{
				// Read once here, so each check in this branch compares against the same snapshot.
				var currClearScenarioStageIndex = LocalUserData.Instance.LastClearScenarioStageIndex;
			
				if(currSelectStageIndex <= 2){
					reason = 1;
				}
				else if(currSelectStageIndex == 3)
				{
					if(currClearScenarioStageIndex < 2)
						reason = 0;
					else
						reason = 1;					
				}
				else if(currSelectStageIndex == 4)
				{
					// Stage 4 needs a last cleared index of at least 3. From stage 5 on, the date
					// rule below decides.
					if(currClearScenarioStageIndex < 3)
						reason = 0;
					else
						reason = 1;				
				}	
				else if(strdate.Equals(DataManager.Instance._optionSetting.GetLastPlayDate())) // 날짜가 안 지났을때는 아이템 키로 체크
				{	
					// On the same day only the next stage (last clear + 1) can be attempted, and
					// only with a bought item key. Example: last clear 6, selecting 7 with a key
					// and UseKeyCnt 0 returns 1 and sets the count to 1. A second attempt that day
					// returns 0. Without a key the result is 2.
					if(currSelectStageIndex == currClearScenarioStageIndex + 1)
					{
						if(LocalUserData.Instance.IsItemKeyBuying)
						{
							if(LocalUserData.Instance.UseKeyCnt == 0)
							{
								// This check has a side effect: it records a key use. Calling it
								// only to preview eligibility spends that day's use.
								LocalUserData.Instance.SetUseKeyCnt(1);
								reason = 1;
							}
							else{
								reason = 0;
							}
						}
						else{ // 아이템 키 없음
							reason = 2;
						}
					}
					else {
						reason = 0;
					}
					
				}
				else if(currSelectStageIndex == (LocalUserData.Instance.LastClearScenarioStageIndex + 1)) // 클리어 인덱스 + 1
				{
					reason = 1;
				
				}
				else {
					reason = 0;
				}
			}
		}
		
	
		
		return reason;
	}	
	
	/// <summary>
	/// Applies the same rules as IsPossibletoPlayStage using ServerUserData fields: Ls is the last
	/// cleared index, IK means the key was bought, IKUC is the key use count and LSD is the
	/// last-play date. Callers must ensure ServerUserData.Instance is non-null, because it is
	/// dereferenced without a check.
	/// </summary>
	public static int IsPossibletoPlayStage_SERVER(bool isBossMode, int currSelectStageIndex)
	{
		int reason = -1; // 0 : Reject, 1 : Process Play, 2 : OpenShop ItemKey
		
		if(isBossMode){ // Not Test Mode - Normal Procedure
			reason = 1;
		}else{ // Stage - Default Mode	
			if(currSelectStageIndex == 1 || currSelectStageIndex == 2 || currSelectStageIndex == 3) // 튜토리얼, 프롤로그, 에피소드2
			{
				if(currSelectStageIndex <= 2) // 튜토리얼, 프롤로그는 일단 그냥 입장 가능
				{
					reason = 1;
				}
				else if(currSelectStageIndex == 3) // 에피소드2 전 체크
				{
					if(ServerUserData.Instance.Ls < 2)
						reason = 0;
					else // Clear
						reason = 1;
				}
			}	
			else // 게임 입장
			{
				var currClearScenarioStageIndex = ServerUserData.Instance.Ls;
			
				if(currSelectStageIndex <= 2){
					reason = 1;
				}
				else if(currSelectStageIndex == 3)
				{
					if(currClearScenarioStageIndex < 2)
						reason = 0;
					else
						reason = 1;					
				}
				else if(currSelectStageIndex == 4)
				{
					if(currClearScenarioStageIndex < 3)
						reason = 0;
					else
						reason = 1;				
				}	
				else {
					// Only the calendar dates are compared, through DateTime.Date on both sides,
					// so the time of day does not matter.
					System.DateTime dt = ServerUserData.Instance.ServerNOWDateDateTime;
					var strdate = dt.Date;
					
					if(strdate.Equals(ServerUserData.Instance.LSD.Date)) // 날짜가 안 지났을때는 아이템 키로 체크
					{	
						if(currSelectStageIndex == currClearScenarioStageIndex + 1)
						{
							if(ServerUserData.Instance.IK)
							{
								// Unlike the local version, this branch only reads IKUC and does
								// not record a use.
								if(ServerUserData.Instance.IKUC == 0)
								{
									reason = 1;
								}
								else{
									reason = 0;
								}
							}
							else{ // 아이템 키 없음
								reason = 2;
							}
						}
						else 
							reason = 0;	
					}
					else if(currSelectStageIndex == (ServerUserData.Instance.Ls + 1)) // 클리어 인덱스 + 1
					{
						reason = 1;
					
					}
					else {
						reason = 0;
					}
				}
			}
		}
		
	
		
		return reason;
	}	

	/// <summary>
	/// Computes the stage whose clear picture to show. The last cleared scenario index minus 3 is
	/// clamped at 0. On the same day a 0 becomes 1 and anything else is kept. On a new day the
	/// value is raised by 1 and capped at MAX_STAGE_INDEX. Example: last clear 8 gives 5, so the
	/// same day yields 5 and a new day yields 6. Last clear 18 gives 15, which becomes 16 on a new
	/// day and is capped to 15.
	/// </summary>
	public static int GetTodayClearGoalStageIndex() // 오늘 클리어 그림 보여줄때 체크하기 위한 용도로만 사용됨
	{
		int currGoalStageIndex = -1;
		
		if(ServerUserData.Instance != null) {
			currGoalStageIndex = GetTodayClearGoalStageIndex_SERVER();
			return currGoalStageIndex;
		}
		
		var preBuildClearStageIndex = 0;
		var strdate = String.Format("{0}_{1}_{2}",  System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
		// The offset 3 turns scenario indices 4 to 15 into stage numbers 1 to 12. Indices 3 and
		// below clamp to 0 on the next line.
		preBuildClearStageIndex = LocalUserData.Instance.LastClearScenarioStageIndex - 3; // 4~15 - 3 = 01~12 Stage(그외 더빌드 전 이전 스테이지)
		
		if(preBuildClearStageIndex <= 0)
			preBuildClearStageIndex = 0;
		
		if(strdate.Equals(DataManager.Instance._optionSetting.GetLastPlayDate())) 
		{	
			if(preBuildClearStageIndex == 0)
			{
				currGoalStageIndex = preBuildClearStageIndex + 1;
			}
			else
			{
				currGoalStageIndex = preBuildClearStageIndex;
			}
		}
		else 
		{
			currGoalStageIndex = preBuildClearStageIndex + 1;
			if(currGoalStageIndex >= MAX_STAGE_INDEX)
					currGoalStageIndex = MAX_STAGE_INDEX;
		}
		
		return currGoalStageIndex;
	}	
	
	/// <summary>
	/// Same calculation as GetTodayClearGoalStageIndex, but it uses Ls and compares server-time
	/// dates instead of the local date string. The caller must ensure a server session exists.
	/// </summary>
	public static int GetTodayClearGoalStageIndex_SERVER() // 오늘 클리어 그림 보여줄때 체크하기 위한 용도로만 사용됨
	{
		int preBuildClearStageIndex = 0;
		int currGoalStageIndex = -1;
		
		preBuildClearStageIndex = ServerUserData.Instance.Ls - 3; // 4~15 - 3 = 01~12 Stage(그외 더빌드 전 이전 스테이지)
		
		if(preBuildClearStageIndex <= 0)
			preBuildClearStageIndex = 0;
		System.DateTime dt = ServerUserData.Instance.ServerNOWDateDateTime;
		var strdate = dt.Date;
		
		if(strdate.Equals(ServerUserData.Instance.LSD.Date)) 
		{	
			if(preBuildClearStageIndex == 0)
			{
				currGoalStageIndex = preBuildClearStageIndex + 1;
			}
			else
			{
				currGoalStageIndex = preBuildClearStageIndex;
			}
		}
		else 
		{
			currGoalStageIndex = preBuildClearStageIndex + 1;
			if(currGoalStageIndex >= MAX_STAGE_INDEX)
					currGoalStageIndex = MAX_STAGE_INDEX;
		}
		
		return currGoalStageIndex;
	}	
	
	/// <summary>
	/// Compares the coin or leaf balance with cost using &gt;=, so a cost of 0 is always affordable
	/// for those types. When there is no LocalUserData instance the result is false. Consumable
	/// types other than COIN and LEAF return true without checking any balance.
	/// </summary>
	public static bool IsEnoughBuying(int consumableType, int cost) 
	{
		bool isEnough = false;
		
		if(ServerUserData.Instance != null) {
			isEnough = IsEnoughBuying_SERVER(consumableType, cost);
			return isEnough;
		}
		
		if(consumableType == (int)E_ITEM_BUYING_TYPE.COIN) // Coin
		{
			if(LocalUserData.Instance != null) {
				if(LocalUserData.Instance.CoinCnt >= cost) {
					isEnough = true;
				}else { 
					isEnough = false;
				}
			}else { 
				isEnough = false;
			}		
		}else if(consumableType == (int)E_ITEM_BUYING_TYPE.LEAF) // Leaf
		{
			if(LocalUserData.Instance != null) {
				if(LocalUserData.Instance.LeafCnt >= cost) {
					isEnough = true;
				}else { 
					isEnough = false;
				}
			}else { 
				isEnough = false;
			}
		}	
		else { // 무료 / 광고
			isEnough = true;
		}
		
		return isEnough;
	}
	
	/// <summary>
	/// Server-side counterpart that reads ServerUserData.Coin and Leaf. It uses the same &gt;=
	/// rule, and every type other than coin or leaf counts as affordable.
	/// </summary>
	static bool IsEnoughBuying_SERVER(int consumableType, int cost) 
	{
		bool isEnough = false;
		
		if(consumableType == (int)E_ITEM_BUYING_TYPE.COIN) // Coin
		{
			if(ServerUserData.Instance != null) {
				if(ServerUserData.Instance.Coin >= cost) {
					isEnough = true;
				}else { 
					isEnough = false;
				}
			}else { 
				isEnough = false;
			}		
		}else if(consumableType == (int)E_ITEM_BUYING_TYPE.LEAF) // Leaf
		{
			if(ServerUserData.Instance != null) {
				if(ServerUserData.Instance.Leaf >= cost) {
					isEnough = true;
				}else { 
					isEnough = false;
				}
			}else { 
				isEnough = false;
			}
		}	
		else { // 무료 / 광고
			isEnough = true;
		}
		
		return isEnough;
	}
	
	/// <summary>
	/// The index is cast to byte before the lookup. In the default unchecked context a value like
	/// 257 wraps to 1. Missing rows return -1; otherwise the row's Index_b is returned.
	/// </summary>
	public static int GetBuyingShopKey(int currBuyItemIndex)
	{
		int currBuyingShopKey = -1;
		
		if(!LowData._shopLowData.DataInfoDic.ContainsKey((byte)currBuyItemIndex)) return -1;
		
		currBuyingShopKey = LowData._shopLowData.DataInfoDic[(byte)currBuyItemIndex].Index_b;	
		
		return currBuyingShopKey;
	}
	
	/// <summary>
	/// Returns true only when the grant would not reach a cap, in which case the goods are applied.
	/// Stat and heart keys 1 to 5 and leaf keys 11 to 13 and 20 to 24 add the row's GoodsCnt_i.
	/// Keys 6 to 10 flip a bought flag. Every other key changes nothing here but still returns the
	/// cap check's answer.
	/// </summary>
	public static bool ChargeItem(int rewardGoodsKey) 
	{
		bool isProceededChargeProcedure = false;
		
		if (ServerUserData.Instance != null) {
			// Picks the cap check whose data source matches the balance that the switch below will
			// update.
			isProceededChargeProcedure = isReachMaximum_SERVER(rewardGoodsKey) == false;
		} else {
			isProceededChargeProcedure = isReachMaximum(rewardGoodsKey) == false;
		}
		
		if(isProceededChargeProcedure)
		{		
			// Truncates the key to byte to match the shop table's byte keys, as in
			// GetBuyingShopKey.
			byte goodsKey = (byte)rewardGoodsKey;
			switch(rewardGoodsKey)
			{
				case 1:
					// The cap check has already required current + this amount < MAX_STAT_CNT, so
					// after this addition the stat is at most 7.
					var cpCalCnt = LowData._shopLowData.DataInfoDic[goodsKey].GoodsCnt_i; // 추가값
						
					if (ServerUserData.Instance != null) {	
						ServerUserData.Instance.SetCp(ServerUserData.Instance.Cp + cpCalCnt);
						if (ServerUserData.Instance.Cp >= MAX_STAT_CNT) {
							// 능력치 7때 - 부착식물 3
							NativeManager.Instance.CheckAchievement(3);
						}
						
					} else {
						LocalUserData.Instance.SetCharacterPower(LocalUserData.Instance.CharacterPower + cpCalCnt);
						if (LocalUserData.Instance.CharacterPower >= MAX_STAT_CNT) {
							// 능력치 7때 - 부착식물 3
							NativeManager.Instance.CheckAchievement(3);
						}
					}
					break;
				case 2:
					var csCalCnt = LowData._shopLowData.DataInfoDic[goodsKey].GoodsCnt_i;

					if (ServerUserData.Instance != null) {
						ServerUserData.Instance.SetCs(ServerUserData.Instance.Cs + csCalCnt);
						if (ServerUserData.Instance.Cs >= MAX_STAT_CNT) {
							// 능력치 7때 - 부착식물 4
							NativeManager.Instance.CheckAchievement(4);
						}
					} else {
						LocalUserData.Instance.SetCharacterMoveSpeed(LocalUserData.Instance.CharacterMoveSpeed + csCalCnt);
						if (LocalUserData.Instance.CharacterMoveSpeed >= MAX_STAT_CNT) {
							// 능력치 7때 - 부착식물 4
							NativeManager.Instance.CheckAchievement(4);
						}
					}
					break;
				case 3:
					var msCalCnt = LowData._shopLowData.DataInfoDic[goodsKey].GoodsCnt_i;
					
					if (ServerUserData.Instance != null) {
						ServerUserData.Instance.SetMs(ServerUserData.Instance.Ms + msCalCnt);
						if (ServerUserData.Instance.Ms >= MAX_STAT_CNT) {
							// 능력치 7때 - 부착식물 5
							NativeManager.Instance.CheckAchievement(5);
						}
					} else {
						LocalUserData.Instance.SetMissileSpeed(LocalUserData.Instance.MissileSpeed + msCalCnt);
						if (LocalUserData.Instance.MissileSpeed >= MAX_STAT_CNT) {
							// 능력치 7때 - 부착식물 5
							NativeManager.Instance.CheckAchievement(5);
						}
					}
					break;
				case 4:
					var mdCalCnt = LowData._shopLowData.DataInfoDic[goodsKey].GoodsCnt_i;
	
					if (ServerUserData.Instance != null) {
						ServerUserData.Instance.SetMd(ServerUserData.Instance.Md + mdCalCnt);
						if (ServerUserData.Instance.Md >= MAX_STAT_CNT) {
							// 능력치 7때 - 부착식물 6
							NativeManager.Instance.CheckAchievement(6);
						}
					} else {
						LocalUserData.Instance.SetMissileDelay(LocalUserData.Instance.MissileDelay + mdCalCnt);
						if (LocalUserData.Instance.MissileDelay >= MAX_STAT_CNT) {
							// 능력치 7때 - 부착식물 6
							NativeManager.Instance.CheckAchievement(6);
						}
					}
					break;
				case 5:
					var chCalCnt = LowData._shopLowData.DataInfoDic[goodsKey].GoodsCnt_i;

					if (ServerUserData.Instance != null) {
						ServerUserData.Instance.SetCh(ServerUserData.Instance.Ch + chCalCnt);
					} else {
						LocalUserData.Instance.SetCharacterHeartCnt(LocalUserData.Instance.CharacterHeartCnt + chCalCnt);
					}
					break;
				case 6:
					if (ServerUserData.Instance != null) {
						// Writing the negation flips the flag. The cap check refuses when the flag
						// is already true, so in practice this step only turns false into true.
						ServerUserData.Instance.SetM0(ServerUserData.Instance.M0 == false);
					} else {
						LocalUserData.Instance.SetMissile3WayBuying(LocalUserData.Instance.IsMissile3WayBuying == false);
					}
					break;
				case 7:
					if (ServerUserData.Instance != null) {
						ServerUserData.Instance.SetM1(ServerUserData.Instance.M1 == false);
					} else {
						LocalUserData.Instance.SetMissileCannonBuying(LocalUserData.Instance.IsMissileCannonBuying == false);
					}
					break;
				case 8:
					// The local flag is updated whichever mode is active. The server flag is
					// updated as well when a server session exists.
					LocalUserData.Instance.SetMissileGuidedBuying(LocalUserData.Instance.IsMissileGuidedBuying == false);
					if (ServerUserData.Instance != null) {
						ServerUserData.Instance.SetM2(ServerUserData.Instance.M2 == false);
					}
					break;
				case 9:
					if (ServerUserData.Instance != null) {
						ServerUserData.Instance.SetIK(ServerUserData.Instance.IK == false);
					} else {
						LocalUserData.Instance.SetItemKeyBuying(LocalUserData.Instance.IsItemKeyBuying == false);
					}
					break;
				case 10:
					if (ServerUserData.Instance != null) {
						ServerUserData.Instance.SetIADX(ServerUserData.Instance.IADX == false);
					} else {
						LocalUserData.Instance.SetItemAdsXBuying(LocalUserData.Instance.IsItemAdsXBuying == false);
					}
					break;
				// Leaves				
				case 11:
				case 12:
				case 13:
					var leaf_leafCalCnt = LowData._shopLowData.DataInfoDic[goodsKey].GoodsCnt_i;

					if (ServerUserData.Instance != null) {
						ServerUserData.Instance.SetLeaf(ServerUserData.Instance.Leaf + leaf_leafCalCnt);
					} else {
						LocalUserData.Instance.SetLeafCnt(LocalUserData.Instance.LeafCnt + leaf_leafCalCnt);
					}
					break;					
				// Leaf
				case 20:
				case 21:
				case 22:
				case 23:
				case 24:
					var currLeaf_leafCalCnt = LowData._shopLowData.DataInfoDic[goodsKey].GoodsCnt_i;
					
					if (ServerUserData.Instance != null) {
						ServerUserData.Instance.SetLeaf(ServerUserData.Instance.Leaf + currLeaf_leafCalCnt);
					} else {
						LocalUserData.Instance.SetLeafCnt(LocalUserData.Instance.LeafCnt + currLeaf_leafCalCnt);
					}
					break;
				default:
					break;
			}	
		}
		
		return isProceededChargeProcedure;
	}		
	
	/// <summary>
	/// True means the grant must be refused. The test uses &gt;=, so reaching the cap counts as
	/// refusal. Example: power 6 plus 1 gives 7, which is below 8 and allowed; power 7 plus 1 gives
	/// 8 and is refused. For keys 6 to 10 the flag itself is the answer, so buying something
	/// already owned is refused. Keys outside 1 to 24 return false.
	/// </summary>
	static bool isReachMaximum(int rewardGoodsKey)
	{
		bool isReachMaximum = false;

		switch (rewardGoodsKey) {
			case 1:
				var cpCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;		
				isReachMaximum = LocalUserData.Instance.CharacterPower + cpCalCnt >= MAX_STAT_CNT; // 8
				break;
			case 2:
				var csCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;		
				isReachMaximum = LocalUserData.Instance.CharacterMoveSpeed + csCalCnt >= MAX_STAT_CNT; // 8
				break;
			case 3:
				var msCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;
				isReachMaximum = LocalUserData.Instance.MissileSpeed + msCalCnt >= MAX_STAT_CNT; // 8
				break;
			case 4:
				var mdCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;
				isReachMaximum = LocalUserData.Instance.MissileDelay + mdCalCnt >= MAX_STAT_CNT; // 8
				break;
			case 5:
				var chCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;
				isReachMaximum = LocalUserData.Instance.CharacterHeartCnt + chCalCnt >= MAX_HEART_CNT; // 9
				break;
			case 6:
				// Not Equipped Goods
				isReachMaximum = LocalUserData.Instance.IsMissile3WayBuying; // 1
				break;
			case 7:
				// Not Equipped Goods
				isReachMaximum = LocalUserData.Instance.IsMissileCannonBuying; // 1
				break;
			case 8:
				// Not Equipped Goods
				isReachMaximum = LocalUserData.Instance.IsMissileGuidedBuying; // 1
				break;
			case 9:
				isReachMaximum = LocalUserData.Instance.IsItemKeyBuying;
				break;
			case 10:
				isReachMaximum = LocalUserData.Instance.IsItemAdsXBuying;
				break;
			// Leaves				
			case 11:
			case 12:
			case 13:
				var leaf_leafCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;
				isReachMaximum = LocalUserData.Instance.LeafCnt + leaf_leafCalCnt >= MAX_LEAF_CNT; // 999
				break;					
			// Coins
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
				var currCoin_coinCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;
				isReachMaximum = LocalUserData.Instance.CoinCnt + currCoin_coinCalCnt >= MAX_COIN_CNT; // 1000000
				break;
			// Leaf
			case 20:
			case 21:
			case 22:
			case 23:
			case 24:
				var currLeaf_leafCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;
				isReachMaximum = LocalUserData.Instance.LeafCnt + currLeaf_leafCalCnt >= MAX_LEAF_CNT; // 999
				break;					
		}
		
		return isReachMaximum;	
	}
	
	/// <summary>
	/// Mirrors isReachMaximum with ServerUserData fields: Cp, Cs, Ms and Md are the stats, Ch is
	/// hearts, M0 to M2 are the missile flags, IK is the key and IADX is the ads flag.
	/// ServerUserData.Instance must be non-null.
	/// </summary>
	static bool isReachMaximum_SERVER(int rewardGoodsKey)
	{
		bool isReachMaximum = false;

		switch (rewardGoodsKey) {
			case 1:
				var cpCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;		
				isReachMaximum = ServerUserData.Instance.Cp + cpCalCnt >= MAX_STAT_CNT; // 8
				break;
			case 2:
				var csCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;		
				isReachMaximum = ServerUserData.Instance.Cs + csCalCnt >= MAX_STAT_CNT; // 8
				break;
			case 3:
				var msCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;
				isReachMaximum = ServerUserData.Instance.Ms + msCalCnt >= MAX_STAT_CNT; // 8
				break;
			case 4:
				var mdCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;
				isReachMaximum = ServerUserData.Instance.Md + mdCalCnt >= MAX_STAT_CNT; // 8
				break;
			case 5:
				var chCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;
				isReachMaximum = ServerUserData.Instance.Ch + chCalCnt >= MAX_HEART_CNT; // 9
				break;
			case 6:
				// Not Equipped Goods
				isReachMaximum = ServerUserData.Instance.M0; // 1
				break;
			case 7:
				// Not Equipped Goods
				isReachMaximum = ServerUserData.Instance.M1; // 1
				break;
			case 8:
				// Not Equipped Goods
				isReachMaximum = ServerUserData.Instance.M2; // 1
				break;
			case 9:
				isReachMaximum = ServerUserData.Instance.IK;
				break;
			case 10:
				isReachMaximum = ServerUserData.Instance.IADX;
				break;
			// Leaves				
			case 11:
			case 12:
			case 13:
				var leaf_leafCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;
				isReachMaximum = ServerUserData.Instance.Leaf + leaf_leafCalCnt >= MAX_LEAF_CNT; // 999
				break;					
			// Coins
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
				var currCoin_coinCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;
				isReachMaximum = ServerUserData.Instance.Coin + currCoin_coinCalCnt >= MAX_COIN_CNT; // 1000000
				break;
			// Leaf
			case 20:
			case 21:
			case 22:
			case 23:
			case 24:
				var currLeaf_leafCalCnt = LowData._shopLowData.DataInfoDic[(byte)rewardGoodsKey].GoodsCnt_i;
				isReachMaximum = ServerUserData.Instance.Leaf + currLeaf_leafCalCnt >= MAX_LEAF_CNT; // 999
				break;					
		}
		
		return isReachMaximum;	
	}
	
	/// <summary>
	/// Multiplies the level's base power by a per-missile factor: 0 uses the base, 1 multiplies by
	/// 0.8, 2 multiplies by 2.9. Example: level 6 with missile 2 gives 1.4 × 2.9 = 4.06. Any other
	/// missile index returns 0.
	/// </summary>
	public static float GetCurrMissilePower(int chPowerLv, int currEquipMissileIndex)
	{
		float currState_missilePower = 0;
		
		switch(currEquipMissileIndex)
		{
			case 0: // Default
				currState_missilePower = getCurrStatePower(chPowerLv);
				break;
			case 1: // Bubble
				currState_missilePower = getCurrStatePower(chPowerLv) * 0.8f;
				break;
			case 2: // TennisBall
				currState_missilePower = getCurrStatePower(chPowerLv) * 2.9f;
				break;
		}
		
		return currState_missilePower;
	}
	
	/// <summary>
	/// The missile index is accepted but not used. The byte table value is widened to float, so
	/// level 6 returns 30.
	/// </summary>
	public static float GetCurrCharacterMoveSpeed(int chSpeedLv, int currEquipMissileIndex)
	{		
		float currState_moveSpeed = getCurrStateMoveSpeed(chSpeedLv);
		
		return currState_moveSpeed;
	}
	
	/// <summary>
	/// Example: level 5 with missile 1 gives 3 × 0.6 = 1.8. Missile indices other than 0 to 2
	/// return 0.
	/// </summary>
	public static float GetCurrMissileSpeed(int mSpeedLv, int currEquipMissileIndex)
	{
		float currState_missileSpeed = 0;
		
		switch(currEquipMissileIndex)
		{
			case 0: // Default
				currState_missileSpeed = getCurrStateMissileSpeed(mSpeedLv);
				break;
			case 1: // Bubble
				currState_missileSpeed = getCurrStateMissileSpeed(mSpeedLv) * 0.6f;
				break;
			case 2: // TennisBall
				currState_missileSpeed = getCurrStateMissileSpeed(mSpeedLv) * 0.7f;
				break;
		}
		
		return currState_missileSpeed;
	}
	
	/// <summary>
	/// Multiplies the level's base delay: missile 1 by 1.6 and missile 2 by 4. Example: level 7
	/// with missile 2 gives 3.0 × 4 = 12. Unknown missile indices return 0.
	/// </summary>
	public static float GetCurrMissileDelay(int mDelayLv, int currEquipMissileIndex)
	{
		float currState_missileDelay = 0;
		
		switch(currEquipMissileIndex)
		{
			case 0: // Default
				currState_missileDelay = getCurrStateMissileDelay(mDelayLv);
				break;
			case 1: // Bubble
				currState_missileDelay = getCurrStateMissileDelay(mDelayLv) * 1.6f;
				break;
			case 2: // TennisBall
				currState_missileDelay = getCurrStateMissileDelay(mDelayLv) * 4f;
				break;
		}
		
		return currState_missileDelay;
	}

	/// <summary>
	/// Levels 1 to 5 share a base of 1, then 6 gives 1.4 and 7 gives 1.7. Any other level,
	/// including 0 and 8, yields 0.
	/// </summary>
	static float getCurrStatePower(int chPowerLv)
	{
		float currState_missilePower = 0;
	
		switch (chPowerLv) { // 캐릭터 장착한 미사일 영향 끼침
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
			currState_missilePower = 1;
			break;
		case 6:
			currState_missilePower = 1.4f;
			break;
		case 7:
			currState_missilePower = 1.7f;
			break;
		}
		
		return currState_missilePower;
	}
	
	/// <summary>
	/// Levels 1 to 5 give 24, 6 gives 30 and 7 gives 35. Any other level gives 0.
	/// </summary>
	static byte getCurrStateMoveSpeed(int chSpeedLv)
	{
		byte currState_moveSpeed = 0;

		switch (chSpeedLv) { // 캐릭터 이동속도는 미사일 영향 별로 안 받아야 함
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
			currState_moveSpeed = 24;
			break;
		case 6:
			currState_moveSpeed = 30;
			break;
		case 7:
			currState_moveSpeed = 35;
			break;
		}
		
		return currState_moveSpeed;
	}

	/// <summary>
	/// Levels 1 to 4 give 2, 5 gives 3, 6 gives 6 and 7 gives 8. Any other level gives 0, which
	/// makes GetCurrMissileSpeed return 0 for every missile.
	/// </summary>
	static byte getCurrStateMissileSpeed(int mSpeedLv)
	{
		byte currState_missileSpeed = 0;

		switch (mSpeedLv) {
		case 1:
		case 2:
		case 3:
		case 4:
			currState_missileSpeed = 2;
			break;
		case 5:
			currState_missileSpeed = 3;
			break;
		case 6:
			currState_missileSpeed = 6;
			break;
		case 7:
			currState_missileSpeed = 8;
			break;
		}
		
		return currState_missileSpeed;
	}

	/// <summary>
	/// The base falls from 5.0 at levels 1 to 5 to 3.8 at level 6 and 3.0 at level 7. Levels
	/// outside 1 to 7 give 0.
	/// </summary>
	static float getCurrStateMissileDelay(int mDelayLv)
	{
		float currState_missileDelay = 0;

		switch (mDelayLv) {
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
			currState_missileDelay = 5.0f;
			break;
		case 6:
			currState_missileDelay = 3.8f;
			break;
		case 7:
			currState_missileDelay = 3.0f;
			break;
		}
		
		return currState_missileDelay;
	}
	
	/// <summary>
	/// Hearts × 20 × the given value. Example: 3 hearts with 300 gives 18000. This needs
	/// GameManager.Instance.HERO to be set when called.
	/// </summary>
	public static int calculateHeartScore(int defaultTimeScore)
	{
		int calculateScore = GameManager.Instance.HERO.GetHeartCnt() * 20 * defaultTimeScore;
		
		return calculateScore;
	}
	
	/// <summary>
	/// Indices up to 19, negatives included, give 1. Indices 20 to 33 give index − 18, so 25 gives
	/// "LostHearts_7". Anything above 33 leaves the value at -1 and yields "LostHearts_-1".
	/// </summary>
	public static string GetGameName(int currentClearBossStageIndex)
	{		
		string gameName = string.Empty;
		
		int rollbackStageIndex = -1;
		
		if(currentClearBossStageIndex <= 19) // 스토리 시나리오 클리어시 rollbackStageIndex = 1
		{
			rollbackStageIndex = 1;
		}
		else if(currentClearBossStageIndex == 20) // 1스테이지 클리어 index => Game_2 해금(1스테이지 클리어 기록 구현 이유)
		{
			rollbackStageIndex = 2;
		}
		else if(currentClearBossStageIndex == 21) // 2스테이지 클리어 index => Game_3 해금
		{
			rollbackStageIndex = 3;
		}
		else if(currentClearBossStageIndex == 22) // 3스테이지 클리어 index => Game_4 해금
		{
			rollbackStageIndex = 4;
		}
		else if(currentClearBossStageIndex == 23) // 4스테이지 클리어 index => Game_5 해금
		{
			rollbackStageIndex = 5;
		}
		else if(currentClearBossStageIndex == 24) // 5스테이지 클리어 index => Game_6 해금
		{
			rollbackStageIndex = 6;
		}
		else if(currentClearBossStageIndex == 25) // 6스테이지 클리어 index => Game_7 해금
		{
			rollbackStageIndex = 7;
		}
		else if(currentClearBossStageIndex == 26) // 7스테이지 클리어 index => Game_8 해금
		{
			rollbackStageIndex = 8;
		}
		else if(currentClearBossStageIndex == 27) // 8스테이지 클리어 index => Game_9 해금
		{
			rollbackStageIndex = 9;
		}
		else if(currentClearBossStageIndex == 28) // 9스테이지 클리어 index => Game_10 해금
		{
			rollbackStageIndex = 10;
		}
		else if(currentClearBossStageIndex == 29) // 10스테이지 클리어 index => Game_11 해금
		{
			rollbackStageIndex = 11;
		}
		else if(currentClearBossStageIndex == 30) // 11스테이지 클리어 index => Game_12 해금
		{
			rollbackStageIndex = 12;
		}
		else if(currentClearBossStageIndex == 31) // 12스테이지 클리어 index => Game_13 해금
		{
			rollbackStageIndex = 13;
		}
		else if(currentClearBossStageIndex == 32) // 13스테이지 클리어 index => Game_14 해금
		{
			rollbackStageIndex = 14;
		}
		else if(currentClearBossStageIndex == 33) // 14스테이지 클리어 index => Game_15 해금
		{
			rollbackStageIndex = 15;
		}
		
		gameName = string.Format("LostHearts_{0}", rollbackStageIndex);
		
		return gameName;
	}
	
	/// <summary>
	/// Recovers the number that GetGameName embedded by splitting on "_" and parsing the second
	/// token. Example: LastClearBossStageIndex 25 gives "LostHearts_7", which returns 7. An index
	/// above 33 returns -1. This reads LocalUserData whichever mode is active.
	/// </summary>
	public static int GetCurrBossStageRankingIndex() // 랭킹 Top에 임의로 보여줄때 체크하기 위한 용도로만 사용됨
	{
		int currStageIndex = -1;
		
		string lastGameName = GetGameName(LocalUserData.Instance.LastClearBossStageIndex);
		string[] tokens = lastGameName.Split( new string[]{"_"}, System.StringSplitOptions.None );	
		
		currStageIndex = int.Parse(tokens[1]);
		
		return currStageIndex;
	}
}
