using UnityEngine;

public interface IWebRequestRetryHandler {
  // sends p_data to p_uri again later (after a failed request); p_isUseLatest drops the older pending data for p_uri
  void Retry(string p_uri, WWWForm p_data, bool p_isUseLatest);
}
