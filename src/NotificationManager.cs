using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows notices on a label of its own: achieved challenges are queued and shown one at a time when the
/// menu dequeues them; a failure notice is shown at once. Each stays NOTIFICATION_TIME seconds.
/// </summary>
public class NotificationManager : Singleton<NotificationManager>
{
    private const float NOTIFICATION_TIME = 3f;

    private readonly Queue<Challenge> queue = new Queue<Challenge>();
    private UILabel label;
    private float timeLeft;

    protected NotificationManager() { }

    void Awake()
    {
        GameObject go = new GameObject("Notification");
        go.transform.parent = transform;
        label = go.AddComponent<UILabel>();
        go.SetActive(false);
    }

    void Update()
    {
        if (!label.gameObject.activeSelf)
            return;
        timeLeft -= RealTime.deltaTime;
        if (timeLeft <= 0f)
            label.gameObject.SetActive(false);
    }

    private void Show(string title, string message)
    {
        label.text = title + "\n" + message;
        label.gameObject.SetActive(true);
        timeLeft = NOTIFICATION_TIME;
    }

    public void QueueChallengeNotification(Challenge challenge)
    {
        queue.Enqueue(challenge);
    }

    public void ClearNotificationQueue()
    {
        queue.Clear();
    }

    /// <summary>
    /// Shows the next queued challenge once the one on screen has gone.
    /// </summary>
    public void DequeueNotifications()
    {
        if (label.gameObject.activeSelf || queue.Count == 0)
            return;
        Challenge c = queue.Dequeue();
        Show(Localization.Localize(c.TitleLocalizationId).Replace("%d", c.DescriptionLocalizationSpecialParameter.ToString()).Replace("{1}", c.DescriptionLocalizationAdditionalParameter.ToString()).Replace("{2}", c.DescriptionLocalizationAdditionalCATParameter.ToString()),
            Localization.Localize(c.DescriptionLocalizationId).Replace("%d", c.DescriptionLocalizationSpecialParameter.ToString()).Replace("{1}", c.DescriptionLocalizationAdditionalParameter.ToString()).Replace("{2}", c.DescriptionLocalizationAdditionalCATParameter.ToString()));
    }

    public void ShowNotificationFailure(string title, string message)
    {
        Show(title, message);
    }
}
