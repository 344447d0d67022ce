/*
 * Drives one player's seat panel in the room UI: text for nickname, id, score, piao and praise or
 * trample, plus banker, offline and ready icons. Scores arrive as offsets and are shown with
 * SettingManager.BASE_PLAYER_POINT added. The avatar is set by a coroutine that waits until
 * GameRoom has a texture for the player. Chat lines go to a single chat panel that is created on
 * first use.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerRoomInfoPanelController : MonoBehaviour
{

    [SerializeField]
    private RawImage headIcon;

    [SerializeField]
    private Text nick;

    [SerializeField]
    private Text id;

    [SerializeField]
    private Text point;

    [SerializeField]
    private Text piao;

    [SerializeField]
    private Text praise;

    [SerializeField]
    private Text trample;

    [SerializeField]
    private GameObject bankerIcon;

    [SerializeField]
    private GameObject offlineIcon;

    [SerializeField]
    private GameObject readyIcon;

    [SerializeField]
    private GameObject praiseGO;

    [SerializeField]
    private GameObject trampleGO;

    [SerializeField]
    private Transform chatPos;

	GamePlayerChatPanelController chatPanelView;

    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }

    //设置玩家基本信息 姓名 ID 头像信息
    public void SetInfo(string name_val, int id_val, int point_val)
    {

        headIcon.gameObject.SetActive(true);
        nick.text = name_val;
        id.text = "ID:" + id_val;

        // The shown score is the offset plus the base, e.g. an offset of -50 with a base of 1000
        // shows 950.
        int showPoint = (point_val + SettingManager.BASE_PLAYER_POINT);
        point.text = showPoint.ToString();
    }

    //当玩家信息设置玩后根据玩家Id设置头像
    public void SetHeadImgByPlayerId(int playerId)
    {
        // Polls once per frame until the texture exists; the coroutine ends with this component's
        // object if the texture never arrives.
        StartCoroutine(WaitHeadImg(playerId));
    }

    public void SetEmptyInfo()
    {
        // Hides the avatar and clears the texts, but leaves the piao label and the ready and
        // offline icons as they were.
        headIcon.gameObject.SetActive(false);
        nick.text = string.Empty;
        id.text = string.Empty;
        point.text = string.Empty;
        OnEnableBanker(false);
        OnEnableEstimate(false);
    }

    public void SetPoint(int val)
    {
        val += SettingManager.BASE_PLAYER_POINT;
        point.text = val.ToString();
    }

    public void SetPiao(int val)
    {
        // val is 1-based into PiaoLanguages, so 2 shows the entry at index 1; zero or a negative
        // value hides the label.
        if (val > 0)
        {
            piao.gameObject.SetActive(true);
            piao.text = string.Format("漂{0}", MahjongHelper.Instance.PiaoLanguages[val - 1]);
        }
        else
        {
            piao.gameObject.SetActive(false);
        }
    }

    public void SetEstimate(int praise, int trample)
    {
        this.praise.text = praise.ToString();
        // Trample gets a minus sign only when positive: 3 shows -3, while 0 shows 0.
        string strMinus = trample > 0 ? "-" : string.Empty;
        this.trample.text = strMinus + trample.ToString();
    }

    public void OnEnableBanker(bool val)
    {
        bankerIcon.SetActive(val);
    }


    public void OnEnableOffline(bool val)
    {
        offlineIcon.SetActive(val);
    }

    public void OnEnableReadyIcon(bool b)
    {
        readyIcon.SetActive(b);
    }

    public void OnEnableEstimate(bool b)
    {
    }

    public void AddPlayerChat(int playerIdx, string val)
    {

        // The first message creates the chat panel anchored at chatPos; later ones append to that
        // same panel while the reference is kept.
        if (chatPanelView == null)
        {
            GameObject go = ResourceManager.Instantiate("prefabs/game", "GamePlayerChatPanel");

            chatPanelView = go.GetComponent<GamePlayerChatPanelController>();
            chatPanelView.Init(playerIdx, val, chatPos);
			chatPanelView.OnStart ();
        }
        else
        {
            chatPanelView.AddChat(val);
        }
    }

	void ChatViewEnd(){
		// Clearing the reference makes the next AddPlayerChat build a new panel.
		chatPanelView = null;
	}
		
    //设置玩家头像
    void SetHeadImg(Texture2D tex)
    {
		// A null texture is ignored, leaving the avatar as it was.
		if (tex != null)
		{
			headIcon.gameObject.SetActive(true);
	        headIcon.texture = tex;
		}
    }

	IEnumerator WaitHeadImg(int playerId)
	{

		while (GameRoom.Instance.GetPlayerHeadTex(playerId) == null)
		{
			yield return 0;
		}
        SetHeadImg(GameRoom.Instance.GetPlayerHeadTex(playerId));
	}
}
