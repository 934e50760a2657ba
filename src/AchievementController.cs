/*
 * Awards one-time achievements from inventory counters and shows each unlock as a short fading
 * popup that follows the camera. Dirt awards are checked by an inventory listener whenever the
 * dirt counter changes. All other awards are polled about once a second from Update. Each award is
 * stored in the inventory as a flag key set to 1.0, which stops it from being granted twice, and
 * is reported through SocialController at 100 percent progress. Every branch sets the achievement
 * text before calling ShowAchievement, which starts a new fade only when no popup is already
 * showing.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class AchievementController : MonoBehaviour
{
	/// <summary>
	/// Only the color of the title label is changed here; the second label receives each
	/// achievement's name.
	/// </summary>
	public TMPro.TextMeshPro	m_AchievementTitleText;
	public TMPro.TextMeshPro	m_AchievementText;
	private Inventory			m_Inventory;
	private Camera				m_Camera;
	
	/// <summary>
	/// Kept so the sequence's own callback can reach it; replaced by each new popup.
	/// </summary>
	private	Sequence			m_T;
	/// <summary>
	/// True while no popup is animating; ShowAchievement clears it and the sequence's OnComplete
	/// sets it back.
	/// </summary>
	private	bool				m_bDone = true;
	/// <summary>
	/// Seconds left until the next polled check; starting at one puts the first check about a
	/// second after the component starts.
	/// </summary>
	private float				m_CheckDelay = 1.0f;

	// Use this for initialization
	void Start () 
	{
		// Both lookups need objects tagged Inventory and MainCamera in the scene when Start runs;
		// without them GetComponent is called on null and Start throws.
		m_Inventory			= GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();
		m_Camera 			= GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<Camera> ();

		// Labels start fully transparent so nothing shows until the first unlock fades them in.
		m_AchievementTitleText.color 	= Color.clear;
		m_AchievementText.color 		= Color.clear;

		// The else-if chain grants at most one dirt award per change, lowest threshold first. For
		// example, if Max jumps from 0 to 600 in one change, only Gopher Chaser is granted. Ground
		// Hog waits for the next change to kd_Dirt, when the first branch is skipped because its
		// flag is already 1.0.
		m_Inventory.AddListener("kd_Dirt", (key, prev, curr) => {
			float max = (float)m_Inventory.Max("kd_Dirt");
			// A flag at 0 or below means not yet earned. Setting it to 1.0 before reporting keeps
			// later calls from repeating the award.
			if (max >= 100.0f && m_Inventory["achievement_gopher_chaser"] <= 0.0)
			{
				m_Inventory["achievement_gopher_chaser"] = 1.0;
				m_AchievementText.text = "Gopher Chaser";
				SocialController.ReportAchievementProgress("GopherChaser", 100.0f );
				ShowAchievement();
			}
			else if (max >= 500.0f && m_Inventory["achievement_ground_hog"] <= 0.0)
			{
				m_Inventory["achievement_ground_hog"] = 1.0;
				m_AchievementText.text = "Ground Hog";
				SocialController.ReportAchievementProgress("Groundhog", 100.0f );
				ShowAchievement();
			}
			else if (max >= 1000.0f && m_Inventory["achievement_bulldozer"] <= 0.0)
			{
				m_Inventory["achievement_bulldozer"] = 1.0;
				m_AchievementText.text = "Bulldozer";
				SocialController.ReportAchievementProgress("Bulldozer", 100.0f );
				ShowAchievement();
			}
			else if (max >= 2000.0f && m_Inventory["achievement_earth_mover"] <= 0.0)
			{
				m_Inventory["achievement_earth_mover"] = 1.0;
				m_AchievementText.text = "Earth Mover";
				SocialController.ReportAchievementProgress("EarthMover", 100.0f );
				ShowAchievement();
			}
			else if (max >= 5000.0f && m_Inventory["achievement_terraformer"] <= 0.0)
			{
				m_Inventory["achievement_terraformer"] = 1.0;
				m_AchievementText.text = "Terraformer";
				SocialController.ReportAchievementProgress("Terraformer", 100.0f );
				ShowAchievement();
			}
			});
	}

	/// <summary>
	/// Unregisters the dirt listener by key so the inventory stops calling into a destroyed
	/// component; the null check covers a component destroyed before Start assigned the inventory.
	/// </summary>
	void	OnDestroy ()
	{
		if (m_Inventory != null )
		{
			m_Inventory.RemoveListener("kd_Dirt");
		}
	}

	void	Update ()
    {
		m_CheckDelay -= Time.deltaTime;
		if (m_CheckDelay <= 0.0f)
		{
           CheckAchievements();
           // Subtracting the overshoot from the next interval keeps checks on an average
           // one-second cadence: a frame that drives the delay to -0.02 sets the next delay to
           // 0.98.
           m_CheckDelay = 1.0f - Mathf.Abs(m_CheckDelay );
        }
	}
    /// <summary>
    /// Polls the inventory for every non-dirt award in a fixed priority order. Only the first
    /// branch whose condition holds runs per call, so several awards earned at once unlock one per
    /// second, in the order written.
    /// </summary>
    void CheckAchievements()
    {
        // Needs at least one of each of six items. Because it also needs Key and Lock and comes
        // earlier, it is granted before Lock Smith when both hold on the same check.
        if (m_Inventory["kd_Lock"] > 0.0 &&
             m_Inventory["kd_GlassBottle"] > 0.0 &&
             m_Inventory["kd_Key"] > 0.0 &&
             m_Inventory["kd_PopCan"] > 0.0 &&
             m_Inventory["kd_PopCap"] > 0.0 &&
             m_Inventory["kd_PopLiteCan"] > 0.0 &&
             m_Inventory["achievement_junk_collector"] <= 0.0)
        {
            m_Inventory["achievement_junk_collector"] = 1.0;
            m_AchievementText.text = "Junk Collector";
            SocialController.ReportAchievementProgress("JunkCollector", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_GoldSM"] + m_Inventory["kd_GoldMD"] + m_Inventory["kd_GoldLG"] >= 100 &&
          m_Inventory["achievement_gold_miner"] <= 0.0)
        {
            m_Inventory["achievement_gold_miner"] = 1.0;
            m_AchievementText.text = "Gold Miner";
            SocialController.ReportAchievementProgress("GoldMiner", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_SilverSM"] + m_Inventory["kd_SilverMD"] + m_Inventory["kd_SilverLG"] >= 100 &&
          m_Inventory["achievement_silver_miner"] <= 0.0)
        {
            m_Inventory["achievement_silver_miner"] = 1.0;
            m_AchievementText.text = "Silver Miner";
            SocialController.ReportAchievementProgress("SilverMiner", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_TinSM"] + m_Inventory["kd_TinMD"] + m_Inventory["kd_TinLG"] >= 100 &&
          m_Inventory["achievement_tin_smith"] <= 0.0)
        {
            m_Inventory["achievement_tin_smith"] = 1.0;
            m_AchievementText.text = "Tin Smith";
            SocialController.ReportAchievementProgress("TinSmith", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_IronSM"] + m_Inventory["kd_IronMD"] + m_Inventory["kd_IronLG"] >= 100 &&
          m_Inventory["achievement_steel_worker"] <= 0.0)
        {
            m_Inventory["achievement_steel_worker"] = 1.0;
            m_AchievementText.text = "Steel Worker";
            SocialController.ReportAchievementProgress("SteelWorker", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["achievement_gold_miner"] >= 1.0 &&
             m_Inventory["achievement_silver_miner"] >= 1.0 &&
             m_Inventory["achievement_tin_smith"] >= 1.0 &&
             m_Inventory["achievement_steel_worker"] >= 1.0 &&
             m_Inventory["achievement_heavy_metal"] <= 0.0)
        {
            m_Inventory["achievement_heavy_metal"] = 1.0;
            m_AchievementText.text = "Heavy Metal";
            SocialController.ReportAchievementProgress("HeavyMetal", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_Suprizeium"] >= 1 && m_Inventory["achievement_element_of_suprize"] <= 0.0)
        {
            m_Inventory["achievement_element_of_suprize"] = 1.0;
            m_AchievementText.text = "Element of Suprize";
            SocialController.ReportAchievementProgress("ElementofSuprise", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_Key"] >= 1 && m_Inventory["kd_Lock"] >= 1 && m_Inventory["achievement_lock_smith"] <= 0.0)
        {
            m_Inventory["achievement_lock_smith"] = 1.0;
            m_AchievementText.text = "Lock Smith";
            SocialController.ReportAchievementProgress("LockSmith", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_RadioWasteBarrel"] >= 3 && m_Inventory["achievement_hazmat"] <= 0.0)
        {
            m_Inventory["achievement_hazmat"] = 1.0;
            m_AchievementText.text = "Hazmat";
            SocialController.ReportAchievementProgress("Hazmat", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_PocketWatch"] >= 1 &&
             m_Inventory["kd_SilverRing"] >= 1 &&
             m_Inventory["kd_GoldRing"] >= 1 &&
             m_Inventory["kd_EasterEgg"] >= 1 &&
             m_Inventory["achievement_treasure_hunter"] <= 0.0)
        {
            m_Inventory["achievement_treasure_hunter"] = 1.0;
            m_AchievementText.text = "Treasure Hunter";
            SocialController.ReportAchievementProgress("TreasureHunter", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_ShellFossil"] >= 1 &&
             m_Inventory["kd_BoneFossil"] >= 1 &&
             m_Inventory["kd_SkullFossil"] >= 1 &&
             m_Inventory["kd_TriSkullFossil"] >= 1 &&
             m_Inventory["kd_Shell2Fossil"] >= 1 &&
             m_Inventory["kd_Amber1"] >= 1 &&
             m_Inventory["kd_Amber2"] >= 1 &&
             m_Inventory["kd_Shell3Fossil"] >= 1 &&
             m_Inventory["kd_SharkTooth"] >= 1 &&
             m_Inventory["achievement_paleontoligist"] <= 0.0)
        {
            m_Inventory["achievement_paleontoligist"] = 1.0;
            m_AchievementText.text = "Paleontoligist";
            SocialController.ReportAchievementProgress("Paleontoligist", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_IndianPenBack"] >= 1 &&
              m_Inventory["kd_IndianPenFront"] >= 1 &&
              m_Inventory["kd_MDimeFront"] >= 1 &&
              m_Inventory["kd_MDimeBack"] >= 1 &&
              m_Inventory["kd_SilverDolBack"] >= 1 &&
              m_Inventory["kd_SilverDolFront"] >= 1 &&
              m_Inventory["kd_IndianNickleBack"] >= 1 &&
              m_Inventory["kd_IndianNickleFront"] >= 1 &&
              m_Inventory["kd_GoldPesoBack"] >= 1 &&
              m_Inventory["kd_GoldPesoFront"] >= 1 &&
              m_Inventory["kd_GoldDollarFront"] >= 1 &&
              m_Inventory["kd_GoldDollarBack"] >= 1 &&
              m_Inventory["achievement_coin_collector"] <= 0.0)
        {
            m_Inventory["achievement_coin_collector"] = 1.0;
            m_AchievementText.text = "Coin Collector";
            SocialController.ReportAchievementProgress("CoinCollector", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_HolyGrail"] >= 1 && m_Inventory["achievement_holy_grail"] <= 0.0)
        {
            m_Inventory["achievement_holy_grail"] = 1.0;
            m_AchievementText.text = "HolyGrail";
            SocialController.ReportAchievementProgress("HolyGrail", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_BlueMushroomTiny"] + m_Inventory["kd_BlueMushroomSm"] + m_Inventory["kd_BlueMushroomMd"] + m_Inventory["kd_BlueMushroomLg"] + m_Inventory["kd_BlueMushroomExLg"] + m_Inventory["kd_GreenMushroomTiny"] + m_Inventory["kd_GreenMushroomSm"] + m_Inventory["kd_GreenMushroomMd"] + m_Inventory["kd_GreenMushroomLg"] + m_Inventory["kd_GreenMushroomExLg"] + m_Inventory["kd_BrownMushroomTiny"] + m_Inventory["kd_BrownMushroomSm"] + m_Inventory["kd_BrownMushroomMd"] + m_Inventory["kd_BrownMushroomLg"] + m_Inventory["kd_BrownMushroomExLg"] + m_Inventory["kd_BrownMushroomExLg2"] >= 250 && m_Inventory["achievement_mushroom_farmer"] <= 0.0)
        {
            m_Inventory["achievement_mushroom_farmer"] = 1.0;
            m_AchievementText.text = "Mushroom Farmer";
            SocialController.ReportAchievementProgress("MushroomFarmer", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_DevAlpha"] >= 1 &&
            m_Inventory["kd_DevBravo"] >= 1 &&
            m_Inventory["kd_DevCharlie"] >= 1 &&
            m_Inventory["kd_DevDelta"] >= 1 &&
            m_Inventory["kd_DevEcho"] >= 1 &&
            m_Inventory["kd_DevFoxtrot"] >= 1 &&
            m_Inventory["kd_DevGolf"] >= 1 &&
            m_Inventory["achievement_meet_the_team"] <= 0.0)
        {
            m_Inventory["achievement_meet_the_team"] = 1.0;
            m_AchievementText.text = "Meet The Team";
            SocialController.ReportAchievementProgress("MeetTheTeam", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_Pottery1"] >= 1 &&
            m_Inventory["kd_Pottery2"] >= 1 &&
            m_Inventory["kd_Pottery3"] >= 1 &&
            m_Inventory["kd_ArrowHead1"] >= 1 &&
            m_Inventory["kd_ArrowHead2"] >= 1 &&
            m_Inventory["kd_CrystalSkull"] >= 1 &&
            m_Inventory["kd_Ankh"] >= 1 &&
            m_Inventory["achievement_archeologist"] <= 0.0)
        {
            m_Inventory["achievement_archeologist"] = 1.0;
            m_AchievementText.text = "Archeologist";
            SocialController.ReportAchievementProgress("Archeologist", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_Anchor"] >= 1 &&
            m_Inventory["kd_ShipWheel"] >= 1 &&
            m_Inventory["achievement_shipwreck"] <= 0.0)
        {
            m_Inventory["achievement_shipwreck"] = 1.0;
            m_AchievementText.text = "Shipwreck";
            SocialController.ReportAchievementProgress("Shipwreck", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_UFO1"] >= 1 &&
            m_Inventory["kd_UFO2"] >= 1 &&
            m_Inventory["kd_Rocket1"] >= 1 &&
            m_Inventory["kd_Rocket2"] >= 1 &&
            m_Inventory["achievement_spaceinvasion"] <= 0.0)
        {
            m_Inventory["achievement_spaceinvasion"] = 1.0;
            m_AchievementText.text = "SpaceInvasion";
            SocialController.ReportAchievementProgress("SpaceInvasion", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_OldPhone"] >= 1 &&
            m_Inventory["kd_RedPhone"] >= 1 &&
            m_Inventory["kd_CellPhone"] >= 1 &&
            m_Inventory["kd_iPhone"] >= 1 &&
            m_Inventory["achievement_caller_go_ahead"] <= 0.0)
        {
            m_Inventory["achievement_caller_go_ahead"] = 1.0;
            m_AchievementText.text = "Caller Go Ahead";
            SocialController.ReportAchievementProgress("CallerGoAhead", 100.0f);
            ShowAchievement();
        }
        else
        if (m_Inventory["kd_TreasureChest"] >= 1 &&
            m_Inventory["achievement_x_marks_the_spot"] <= 0.0)
        {
            m_Inventory["achievement_x_marks_the_spot"] = 1.0;
            m_AchievementText.text = "X Marks The Spot";
            SocialController.ReportAchievementProgress("XMarksTheSpot", 100.0f);
            ShowAchievement();
        }
    }

	/// <summary>
	/// Runs after every Update, so the popup is placed against the camera after it has moved this
	/// frame: at the horizontal center, 40 percent up the view and 0.25 units in front.
	/// </summary>
	void LateUpdate()
	{
		Vector3	vec = new Vector3(0.5f,0.4f, 0.25f ) ;
		transform.position = m_Camera.ViewportToWorldPoint (vec);
	}

	void	ShowAchievement()
	{
		// While a popup is animating, a new unlock still changes the achievement text and is
		// reported, but starts no second fade; the visible label switches to the newer name.
		if (m_bDone == false)
		{
			return;
		}
		m_bDone = false;

		// Fades in the title and then the name over 0.25 s each, holds for 2 s, then fades them
		// out in the same order, about 3 s in all. OnComplete restores m_bDone so the next unlock
		// can show.
		m_T = DOTween.Sequence()
			.Append(m_AchievementTitleText.DOColor(Color.white, 0.25f))
			.Append(m_AchievementText.DOColor(Color.white, 0.25f))
			.AppendInterval(2.0f)
			.Append(m_AchievementTitleText.DOColor(Color.clear, 0.25f))
			.Append(m_AchievementText.DOColor(Color.clear, 0.25f))
			.AppendCallback( ()=>{	m_T.Complete( );} )
			.OnComplete(()=>{	m_bDone = true; });
	}
}
