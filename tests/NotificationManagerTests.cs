using UnityEngine;
using Xunit;

public class NotificationManagerTests
{
	[Fact]
	public void EachMessageBoxIsClosedByItsOwnId()
	{
		Engine.Reset();
		GameObject drawPrefab = Engine.CreatePrefab("UIDrawController");
		UIDrawControllerScript draw = drawPrefab.AddComponent<UIDrawControllerScript>();
		UIDrawControllerScript.FontMapEntry fonts = new UIDrawControllerScript.FontMapEntry();
		fonts.fonts = new UIDrawControllerScript.DynamicFont[] { new UIDrawControllerScript.DynamicFont() };
		draw.m_fontMap = new UIDrawControllerScript.FontMapEntry[] { fonts };
		Object.Instantiate(drawPrefab);

		GameObject boxPrefab = Engine.CreatePrefab("MessageBox");
		boxPrefab.AddComponent<MessageBoxScript>();
		foreach (string name in new string[] { "MessageBoxTitle", "MessageBoxBody" })
		{
			GameObject text = new GameObject(name);
			text.transform.parent = boxPrefab.transform;
			text.AddComponent<UIElementScript>();
		}
		NotificationManager notifications = new GameObject("Notifications").AddComponent<NotificationManager>();
		notifications.m_messageBoxPrefab = boxPrefab;

		int first = notifications.ShowMessageBox("First", "", null, true, false);
		int second = notifications.ShowMessageBox("Second", "", null, true, false);
		Assert.True(first >= 0 && second >= 0 && first != second);

		notifications.CloseMessageBox(first);
		Engine.RunFrame(0.1f);
		Assert.True(notifications.IsShowingMessageBox());
		MessageBoxScript[] open = Object.FindObjectsOfType(typeof(MessageBoxScript)) as MessageBoxScript[];
		Assert.Single(open);
		Assert.Equal("Second", open[0].transform.FindChild("MessageBoxTitle").GetComponent<UIElementScript>().m_text);

		notifications.CloseMessageBox(second);
		Assert.False(notifications.IsShowingMessageBox());
	}
}
