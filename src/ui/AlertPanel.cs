/*
 * Shows timed pop-up alerts stacked up the screen. Each ConnectionAlert or MultiPlayerAlert value
 * clones alertPrefab under this panel, fills its AlertBehavior with positions, scales and the
 * message, appends it to alertQueue and starts a coroutine for it. The coroutine restacks all
 * queued alerts, shows the new one and waits the message's Seconds. It then hides and dequeues the
 * alert and restacks the rest so the gap closes. The order of alertQueue sets each alert's slot,
 * 62 units apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace lanvarex.ui
{
    public class AlertPanel : MenuBase
    {
        //General Label, parent message box for the UIAlert prefab child
        public UILabel inGameMessageLabel;
        /// <summary>
        /// Cloned once per alert. It must carry an AlertBehavior with a messageLabel, or the
        /// GetComponent chains below throw.
        /// </summary>
        public GameObject alertPrefab;

        //Alerts currently on screen
        public List<GameObject> alertQueue = new List<GameObject>();

        public override void OnButtonClick(MenuButtonId buttonId, GameObject button)
        {
            //No buttons on this panel
        }

        public override void UpdateUIValue<T>(UIValue<T> uiValue)
        {
            UIValueType type = uiValue.Type;

            switch (type)
            {
                case UIValueType.ConnectionAlert:
                    GameObject connectAlert = NGUITools.AddChild(gameObject, alertPrefab);
                    connectAlert.gameObject.transform.localPosition = new Vector3(300f, -350, 0f);
                    connectAlert.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    connectAlert.GetComponent<AlertBehavior>().visibleScale = new Vector3(1f, 1f, 1f);
                    // The slot comes from the queue length before this alert is added. For
                    // example, 2 queued alerts give y = -150 + 124 = -26, which the handler's
                    // restack replaces at once with -175 + 62 * 2 = -51.
                    connectAlert.GetComponent<AlertBehavior>().visiblePosition = new Vector3(0f, -150 + (62 * alertQueue.Count), 0f);
                    connectAlert.GetComponent<AlertBehavior>().hiddenPosition = new Vector3(300f, -300f, 0f);
                    connectAlert.GetComponent<AlertBehavior>().hiddenScale = new Vector3(0f, 0f, 0f);

                    UIValue<MessageValue> connectMessageValue = (uiValue as UIValue<MessageValue>);

                    connectAlert.GetComponent<AlertBehavior>().messageLabel.text = connectMessageValue.Value.Message;

                    // Added before the coroutine starts, so the first restack already counts this
                    // alert.
                    alertQueue.Add(connectAlert);

                    // StartCoroutine runs the handler up to its first yield right away, so the
                    // restack and Show happen inside this call. The -175 offset is the y of the
                    // lowest slot.
                    StartCoroutine(InGameMessageHandler(connectAlert, connectMessageValue.Value.Seconds, -175f));
                    break;
                case UIValueType.MultiPlayerAlert:
                    GameObject multiPlayerAlert = NGUITools.AddChild(gameObject, alertPrefab);
                    multiPlayerAlert.gameObject.transform.localPosition = new Vector3(300f, -375, 0f);
                    multiPlayerAlert.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    multiPlayerAlert.GetComponent<AlertBehavior>().visibleScale = new Vector3(1f, 1f, 1f);
                    multiPlayerAlert.GetComponent<AlertBehavior>().visiblePosition = new Vector3(20f, -300 + (62 * alertQueue.Count), 0f);
                    multiPlayerAlert.GetComponent<AlertBehavior>().hiddenPosition = new Vector3(300f, -300f, 0f);
                    multiPlayerAlert.GetComponent<AlertBehavior>().hiddenScale = new Vector3(1f, 1f, 1f);

                    UIValue<MessageValue> multiPlayerMessageValue = (uiValue as UIValue<MessageValue>);

                    multiPlayerAlert.GetComponent<AlertBehavior>().messageLabel.text = multiPlayerMessageValue.Value.Message;

                    alertQueue.Add(multiPlayerAlert);

                    StartCoroutine(InGameMessageHandler(multiPlayerAlert, multiPlayerMessageValue.Value.Seconds, -175f));
                    break;
            }

        }

        IEnumerator InGameMessageHandler(GameObject alert, float seconds, float offSet)
        {
            AlertQueueManager(offSet);

            alert.GetComponent<AlertBehavior>().Show();

            yield return new WaitForSeconds(seconds);

            // Unity's bool check is false if the alert was destroyed during the wait. In that case
            // Hide and Remove are skipped, but the queue is still restacked.
            if (alert)
            {
                alert.GetComponent<AlertBehavior>().Hide();

                alertQueue.Remove(alert);

                // The restack of the remaining alerts waits 0.2 seconds after Hide was called.
                yield return new WaitForSeconds(0.2f);
            }

            AlertQueueManager(offSet);

        }

        /// <summary>
        /// Places the queued alerts from offSet upward in list order, 62 units apart. It moves each
        /// alert at once and also updates its visiblePosition. For example, offSet -175 with three
        /// alerts gives y = -175, -113, -51.
        /// </summary>
        private void AlertQueueManager(float offSet)
        {
            if (alertQueue.Count > 0)
            {
                int count = 0;

                foreach (GameObject a in alertQueue)
                {
                    a.GetComponent<AlertBehavior>().visiblePosition = new Vector3(0f, offSet + (62 * count), 0f);
                    a.transform.localPosition = new Vector3(0f, offSet + (62 * count), 0f);
                    count++;
                }

            }
        }
    }
}
