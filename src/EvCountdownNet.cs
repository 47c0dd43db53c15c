/*
 * Fetches a campaign status number over HTTP once, on the first Update, and reports the outcome
 * through CommunicationStatus and CampaignStatus. CommunicationStatus stays Busy until the request
 * finishes, so callers poll it until it becomes OK or an error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// カウントダウンイベントの通信用コンポーネントです
/// </summary>
public class EvCountdownNet : MonoBehaviour
{
	/// <summary>
	/// キャンペーンパラメータの合法種類
	/// </summary>
	public enum CampaignStatusType
	{
		None = 0,

		ID1 = 1,
		ID2 = 2,
		ID3 = 3,
		
		Max, // sentinel
	};

	public enum ResultType
	{
		ErrorParser = -3,	/// < 受信したデータを解析できませんでした
		ErrorNetwork = -2,	/// < ネットワークが信用できませんでした
		Busy = -1,			/// < いままさに通信ができてます
		OK = 0,				/// < 受信しました
	};


	public ResultType CommunicationStatus { get; set; }
	public CampaignStatusType CampaignStatus { get; set; }

	/// <summary>
	/// サーバーURLを指定してください
	/// </summary>
	public string serverURL = "http://campaign.example/spadef/wa2dsdfsdfsffjhghfhdshsfsd.html";

	// サーバー接続処理が行われたかどうかを判定するフラグ
	private bool m_ExecAuthorize;

	void Awake()
	{
		CommunicationStatus = ResultType.Busy;
		CampaignStatus = CampaignStatusType.None;
	}

	void Update()
	{
		if(!m_ExecAuthorize)
		{
			// The flag is set before the coroutine starts, so later frames never start a second
			// request.
			m_ExecAuthorize = true;
			// httpで直接ファイルアクセスをしてキャンペーン中かどうかを調べます
			StartCoroutine(Authorize());
		}
	}

	void OnDestroy()
	{

	}

	/// <summary>
	/// サーバーに接続してゲーム情報を取得します
	/// </summary>
	/// <returns></returns>
	IEnumerator Authorize()
	{
		CommunicationStatus = ResultType.Busy;
		string _url = serverURL;
		WWW www = new WWW(_url);
		yield return www;
		if(www.error == null)
		{
			if(!_parser(www.text))
			{
				CommunicationStatus = ResultType.ErrorParser;
			}
		}
		else
		{
			CommunicationStatus = ResultType.ErrorNetwork;
		}
		www = null;
	}


	bool _parser(string _stringBase64)
	{
		int _raw = -1;
		// The whole response must parse as an integer, and int.TryParse allows surrounding
		// whitespace. Only 1 to 3 are accepted: "2" yields ID2 and OK, while "0", "4" or
		// non-numeric text yields ErrorParser.
		bool _ret = int.TryParse(_stringBase64, out _raw);
		if(_ret)
		{
			if(_raw < (int)CampaignStatusType.Max && _raw > (int)CampaignStatusType.None)
			{
				CampaignStatus = (CampaignStatusType)_raw;
				CommunicationStatus = ResultType.OK;
			}
			else
			{
				_ret = false;
			}
		}
		if(!_ret)
		{
			CommunicationStatus = ResultType.ErrorParser;
		}
		return _ret;
	}
}
