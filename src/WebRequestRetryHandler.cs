/*
 * Holds form posts that failed elsewhere and resends them per URI, with a growing delay after each
 * failure. The component is enabled only while packets are pending, so Update runs only then and
 * IsError simply reports the enabled flag. Retry queues a form under its URI. Update scans the
 * queues, waits on an unfinished request, and on success removes that queue's head form.
 */
using UnityEngine;
using System.Collections.Generic;

public class WebRequestRetryHandler : MonoBehaviour, IWebRequestRetryHandler {
  /// <summary>
  /// This is the queue for one URI; www is the request currently sending DataList[0].
  /// </summary>
  private class Requests {
    private WWW m_www = null;
    public WWW www {
      get { return m_www; }
      set { m_www = value; }
    }

    private List<WWWForm> m_dataList = null;
    public List<WWWForm> DataList {
      get { return m_dataList; }
    }

    public Requests() {
      www = null;
      m_dataList = new List<WWWForm>();
    }
  }

  private const float RETRY_OFFSET_MIN = 5f;
  private const float RETRY_OFFSET_MAX = 50f;

  private static WebRequestRetryHandler s_instance = null;
  public static WebRequestRetryHandler Instance {
    get {
      if (s_instance == null) {
        var go = new GameObject("WebRequestRetryHandler");
        s_instance = go.AddComponent<WebRequestRetryHandler>();
        Object.DontDestroyOnLoad(s_instance.gameObject);
        // The instance starts disabled so Update stays idle until the first Retry.
        s_instance.enabled = false;
      }
      return s_instance;
    }
  }

  private int m_failCount = 0;
  private int m_packetsToSend = 0;
  private Dictionary<string, Requests> m_pendingRequests = new Dictionary<string, Requests>();

  private float m_nextRequestTime = -1;

  public bool IsError {
    get { return enabled; }
  }
  public string ErrorMessage {
    get { return "Could not send data to server (e.g. highscores, replays, etc...). Maybe your internet connection was lost. If you want to submit all your highscores, then please wait until all packets are sent.\n" + m_failCount + " failed attempts\n" + m_packetsToSend + " packets to send\nnext attempt in " + (int)(m_nextRequestTime - Time.realtimeSinceStartup) + "s"; }
  }

  public void Retry(string p_uri, WWWForm p_data, bool p_isUseLatest) {
    enabled = true;
    m_failCount++;
    m_packetsToSend++;
    if (!m_pendingRequests.ContainsKey(p_uri)) {
      m_pendingRequests.Add(p_uri, new Requests());
    }
    // With p_isUseLatest, earlier queued forms for this URI are dropped and the packet count is
    // reduced by their number, so only the newest form is sent.
    if (p_isUseLatest) {
      m_pendingRequests[p_uri].www = null;
      m_packetsToSend -= m_pendingRequests[p_uri].DataList.Count;
      m_pendingRequests[p_uri].DataList.Clear();
    }
    m_pendingRequests[p_uri].DataList.Add(p_data);
  }

  private void Update() {
    foreach (KeyValuePair<string, Requests> p in m_pendingRequests) {
      Requests reqs = p.Value;
      if (reqs.www != null) {
        if (!reqs.www.isDone) {
          // An unfinished request ends the whole scan for this frame, holding back queues after
          // it.
          return;
        } else if (!string.IsNullOrEmpty(reqs.www.error)) {
          // retry
          reqs.www.Dispose();
          reqs.www = null;
          // The delay grows 5 s per failure and is capped at 50 s. For example, a fail count of 3
          // waits 15 s, and 10 or more waits 50 s.
          m_nextRequestTime = Time.realtimeSinceStartup + Mathf.Min(RETRY_OFFSET_MAX, RETRY_OFFSET_MIN * m_failCount);
          m_failCount++;
          break;
        } else {
          reqs.www.Dispose();
          reqs.www = null;
          m_packetsToSend--;
          m_failCount = 0;
          // A success clears the delay so the next queued form can go at once.
          m_nextRequestTime = Time.realtimeSinceStartup;
          if (reqs.DataList.Count > 0) {
            reqs.DataList.RemoveAt(0);
          }
          if (m_packetsToSend == 0) {
            // With nothing left to send, the component disables itself, which also clears IsError.
            enabled = false;
          }
          break;
        }
      } else if (reqs.DataList.Count > 0 && m_nextRequestTime <= Time.realtimeSinceStartup) {
        // At most one new request is started per frame, because of the break.
        reqs.www = new WWW(p.Key, reqs.DataList[0]);
        break;
      }
    }
  }
}
