/*
 * Runs a seven-day sign-in panel. When the panel opens, it asks a server once for a day number
 * (NowDaySpan). Init then restores the seven slots from a JSON list saved in PlayerPrefs, or
 * clears them when there is none. Init picks the slot matching today's offset from slot 0's saved
 * day and starts a looping pulse on it. Clicking that slot marks it done, stamps it with today's
 * number, saves the list, grants the daily reward (plus the seven-day bonus once every slot is
 * done) and plays a floating reward label.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;
using BestHTTP;
using UnityEngine.UI;
using DG.Tweening;

public class QianDao : MonoBehaviour
{
    /// <summary>
    /// The seven slot transforms in cycle order. Each needs a QianDaoItem component and a child
    /// named "OK", the checkmark toggled to match data.isOk.
    /// </summary>
    public Transform[] days;
    protected Sequence sequence;
    protected Sequence goldSequence;
    /// <summary>
    /// The slot that can be claimed today. It is null when nothing is claimable, which the click
    /// handler uses to tell "already signed" from "wrong slot".
    /// </summary>
    protected Transform QianDaoItem;
    public Text info;
    public Transform gold;
    /// <summary>
    /// The server's day number. 0 means it has not been fetched yet.
    /// </summary>
    protected long NowDaySpan = 0;

    private void OnEnable()
    {
        info.text = "每天签到可获得" + Manager.Ins.configData.QianDao.ToString() + "砖石," + "连续七天签到可额外获得" + Manager.Ins.configData.SevenQianDao.ToString() + "砖石!";
        if (NowDaySpan == 0)
        {
            // Init is deferred to GetNowDaySpan so it never runs with NowDaySpan still 0. Later
            // openings reuse the stored value without a new request.
            UIManager.Ins.loading.Show();
            string url = "http://203.0.113.10:8042/GetQianDaoDaySpan.php";
            var request = new HTTPRequest(new Uri(url), BestHTTP.HTTPMethods.Post, GetNowDaySpan);
            request.Send();
            return;
        }
        Init();
    }

    public void GetNowDaySpan(HTTPRequest request, HTTPResponse response)
    {
        // The response body must be a plain integer day number, because it is compared with the
        // saved day values. Without one the panel closes, and NowDaySpan stays 0 so the next
        // opening asks again.
        if (response == null || !long.TryParse(response.DataAsText, out NowDaySpan))
        {
            UIManager.Ins.loading.Hide();
            Close();
            return;
        }
        Init();
        UIManager.Ins.loading.Hide();
    }

    /// <summary>
    /// 初始化签到日期
    /// </summary>
    public void Init()
    {
        // With no saved list, every slot is cleared and slot 0 becomes claimable, starting a new
        // cycle. Nothing is written until slot 0 is claimed.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("QianDao")))
        {
            for (int i = 0; i < 7; i++)
            {
                if (days[i].GetComponent<QianDaoItem>().data == null)
                {
                    days[i].GetComponent<QianDaoItem>().data = new QianDaoData();
                }
                days[i].GetComponent<QianDaoItem>().data.isOk = false;
                days[i].Find("OK").gameObject.SetActive(false);
                if (i == 0)
                {
                    QianDaoItem = days[i];
                    SetQianDaoAnim();
                }
            }
        }
        else
        {
            List<QianDaoData> oriData;
            oriData = JsonConvert.DeserializeObject<List<QianDaoData>>(PlayerPrefs.GetString("QianDao"));
            // An unreadable, short or null-containing list is discarded. Re-entering OnEnable then
            // reaches the empty branch directly, because NowDaySpan is already set.
            if (oriData == null || oriData.Count < 7 || oriData.Contains(null))
            {
                PlayerPrefs.DeleteKey("QianDao");
                OnEnable();
                return;
            }
            //比较当前时间是否已经超过保存时间7天
            if(NowDaySpan - oriData[0].day >= 7)
            {
                PlayerPrefs.DeleteKey("QianDao");
                OnEnable();
                return;
            }
            for (int i = 0; i < 7; i++)
            {
                if (days[i].GetComponent<QianDaoItem>().data == null)
                {
                    days[i].GetComponent<QianDaoItem>().data = new QianDaoData();
                }
                days[i].GetComponent<QianDaoItem>().data = oriData[i];
                if (days[i].GetComponent<QianDaoItem>().data.isOk)
                {
                    days[i].Find("OK").gameObject.SetActive(true);
                }
                else
                {
                    days[i].Find("OK").gameObject.SetActive(false);
                }
            }
            // Slot 0's day marks the cycle start. For example, if slot 0 was claimed on day 100
            // and today is 103, slot 3 pulses unless it is already done. A skipped day leaves its
            // slot unclaimable, which blocks the seven-day bonus for that cycle.
            long subDays = NowDaySpan - days[0].GetComponent<QianDaoItem>().data.day;
            if (subDays >= 0 && subDays < days.Length && !days[subDays].GetComponent<QianDaoItem>().data.isOk)
            {
                QianDaoItem = days[subDays];
                SetQianDaoAnim();
            }
        }
    }

    /// <summary>
    /// 可签到日期闪烁动画
    /// </summary>
    public void SetQianDaoAnim()
    {
        if (QianDaoItem != null)
        {
            // Killing the old sequence keeps only one pulse running. Each loop scales up to 1.1
            // over 0.7 s and back over 0.7 s, so 1000 loops last about 1400 s.
            if (sequence != null)
            {
                sequence.Kill(false);
            }
            sequence = DOTween.Sequence();
            sequence.Insert(0.0f, QianDaoItem.DOScale(Vector3.one * 1.1f, 0.7f));
            sequence.Insert(0.7f, QianDaoItem.DOScale(Vector3.one, 0.7f));
            sequence.SetLoops(1000);
        }
    }

    /// <summary>
    /// 签到日期点击后响应
    /// </summary>
    public void OnQianDaoItemClick(Transform t)
    {
        //击中
        if (t == QianDaoItem)
        {
            // Today's day is written into the slot before saving. For slot 0, this value sets the
            // cycle start that Init later reads.
            t.GetComponent<QianDaoItem>().data.isOk = true;
            t.GetComponent<QianDaoItem>().data.day = NowDaySpan;
            t.Find("OK").gameObject.SetActive(true);
            SaveJson();
            // The slot just set counts too, so the bonus is paid on the claim that completes all
            // seven.
            bool isGetSevenDayGift = true;
            foreach (var day in days)
            {
                if (!day.GetComponent<QianDaoItem>().data.isOk)
                {
                    isGetSevenDayGift = false;
                }
            }
            if (isGetSevenDayGift)
            {
                // The bonus is added on top of the daily amount. For example, with QianDao 10 and
                // SevenQianDao 50, the final claim grants 60.
                Manager.Ins.gold.AddGoldNum(Manager.Ins.configData.SevenQianDao + Manager.Ins.configData.QianDao, true);
                AddGoldAnim(Manager.Ins.configData.SevenQianDao + Manager.Ins.configData.QianDao, QianDaoItem.position);
            }
            else
            {
                Manager.Ins.gold.AddGoldNum(Manager.Ins.configData.QianDao, true);
                AddGoldAnim(Manager.Ins.configData.QianDao, QianDaoItem.position);
            }
            // sequence exists here because QianDaoItem was set only through SetQianDaoAnim.
            sequence.Kill(false);
            QianDaoItem.localScale = Vector3.one;
            // Clearing the slot makes further clicks today show the already-signed tip.
            QianDaoItem = null;
        }
        else
        {
            if(QianDaoItem == null)
            {
                Manager.Ins.tips.Show("提示", "今天已完成签到", "确定", "取消");
            }
            else
            {
                Manager.Ins.tips.Show("提示", "请点击正确按钮进行签到", "确定", "取消");
            }
        }
    }

    public void AddGoldAnim(int goldNum, Vector3 oriPos)
    {
        // Killing any running label sequence lets a new claim restart the label from its new
        // position.
        if (goldSequence != null)
        {
            goldSequence.Kill(false);
        }
        goldSequence = DOTween.Sequence();
        gold.GetComponent<Text>().text = "砖石+" + goldNum.ToString();
        gold.position = oriPos;
        gold.localScale = Vector3.zero;
        gold.gameObject.SetActive(true);
        goldSequence.Insert(0.0f, gold.DOMove(oriPos + Vector3.up * 50.0f, 1.5f));
        goldSequence.Insert(0.0f, gold.DOScale(Vector3.one * 2.0f, 0.2f));
        // Insert returns the sequence itself, so this completion handler belongs to the whole
        // sequence. It hides the label after the 1.5 s rise, not after the 0.4 s scale pop.
        goldSequence.Insert(0.2f, gold.DOScale(Vector3.one, 0.2f)).onComplete = () =>
        {
            gold.gameObject.SetActive(false);
        };
    }

    public void SaveJson()
    {
        List<QianDaoData> jsonData = new List<QianDaoData>();
        foreach (var day in days)
        {
            // The list order must match the slot order, because Init maps entry i back to days[i]
            // and reads entry 0 as the cycle start.
            jsonData.Add(day.GetComponent<QianDaoItem>().data);
        }
        PlayerPrefs.SetString("QianDao", JsonConvert.SerializeObject(jsonData));
    }

    public void AddDay_Test()
    {
        List<QianDaoData> oriData;
        oriData = JsonConvert.DeserializeObject<List<QianDaoData>>(PlayerPrefs.GetString("QianDao"));
        // Moving slot 0's day forward by one makes the next Init treat today as one day earlier in
        // the cycle. SubDay_Test does the opposite.
        oriData[0].day += 1;
        PlayerPrefs.SetString("QianDao", JsonConvert.SerializeObject(oriData));
    }

    public void SubDay_Test()
    {
        List<QianDaoData> oriData;
        oriData = JsonConvert.DeserializeObject<List<QianDaoData>>(PlayerPrefs.GetString("QianDao"));
        oriData[0].day -= 1;
        PlayerPrefs.SetString("QianDao", JsonConvert.SerializeObject(oriData));
    }

    public void ClearData()
    {
        // The next Init then sees no saved list and restarts the cycle at slot 0.
        PlayerPrefs.DeleteKey("QianDao");
    }

    public void Close()
    {
        // Deactivating the panel lets OnEnable run again on the next opening. NowDaySpan is kept,
        // so that opening calls Init without another request.
        gameObject.SetActive(false);
    }
}
