/*
 * Fetches one notice over HTTP at start. Once the reply arrives, it shows the notice right away
 * and again every ShowTimeInterval minutes, unless the toggle is on.
 */
using BestHTTP;
using UnityEngine;

using System;
using UnityEngine.UI;
using Newtonsoft.Json;

public class NoticeData
{
    public int Id;
    public string Title;
    public string Content;
    //展示时间间隔  单位分钟
    public int ShowTimeInterval;

}
public class Notice : MonoBehaviour
{
    public Transform panel;
    public Text title;
    public Text content;
    public Toggle toggle;

    protected NoticeData noticeData;

    // Start is called before the first frame update
    void Start()
    {
        noticeData = new NoticeData();

        HTTPRequest request = new HTTPRequest(new Uri("http://203.0.113.10:8042/Notice.php"), HTTPMethods.Post, GetNoticeDataCallback);
        request.Send();
    }

    public void GetNoticeDataCallback(HTTPRequest request, HTTPResponse response)
    {
        // A failed request has no response, and then no notice is shown.
        if (response == null)
        {
            return;
        }
        noticeData = JsonConvert.DeserializeObject<NoticeData>(response.DataAsText);
        // The interval is given in minutes but InvokeRepeating takes seconds, so a value of 30
        // becomes 1800.
        InvokeRepeating("Show", 0, noticeData.ShowTimeInterval *60);
    }

    public void Close()
    {
        panel.gameObject.SetActive(false);
    }

    public void Show()
    {
        // A checked toggle suppresses the notice; Close hides the panel, but the repeating Show
        // can open it again later.
        if (!toggle.isOn)
        {
            panel.gameObject.SetActive(true);
            title.text = noticeData.Title;
            content.text = noticeData.Content;
        }
    }


}
