/*
 * Static factory for popup panels. Each panel is instantiated from "prefabs/popup/<name>" and
 * attached to GameManager.Instance.uiPanel or to a given parent. The typed variants wrap
 * PopupMessagePanel and then register OK or cancel callbacks, or enable the close or cancel
 * button. They return the controller so that callers can configure it further.
 */
using UnityEngine;

public class PopupManager
{
		public PopupManager(){
		}

		public static PopupMessagePanelController PopupMessagePanelWithOK(string title,string message,UnityEngine.Events.UnityAction ua){
				TestLog.Log("PopupMessagePanelWithOK");
				PopupMessagePanelController messagePanel;
				// The OK callback is registered after the message panel has been initialized and
				// filled.
				messagePanel = PopupMessagePanel(title,message);
				messagePanel.RegisterOkCallback (ua);
				return messagePanel;
		}
		
		public static PopupMessagePanelController PopupMessagePanelWith_OK_Close(string title,string message,UnityEngine.Events.UnityAction ok_ua){
				PopupMessagePanelController messagePanel;
				messagePanel = PopupMessagePanel(title,message);
				messagePanel.RegisterOkCallback (ok_ua);
				messagePanel.EnableClose (true);
				return messagePanel;
		}
		
		public static PopupMessagePanelController PopupMessagePanelWith_OK_Canel(string title,string message,UnityEngine.Events.UnityAction ok_ua,UnityEngine.Events.UnityAction canel_ua){
				PopupMessagePanelController messagePanel;
				messagePanel = PopupMessagePanel(title,message);
				messagePanel.RegisterOkCallback (ok_ua);
				messagePanel.RegisterCanelCallback (canel_ua);
				return messagePanel;
		}
		public static PopupMessagePanelController PopupMessagePanelWith_OK_Canel(string title,string message,UnityEngine.Events.UnityAction ok_ua){
				PopupMessagePanelController messagePanel;
				messagePanel = PopupMessagePanel(title,message);
				messagePanel.RegisterOkCallback (ok_ua);
				// This overload registers no cancel callback. It only enables the cancel button.
				messagePanel.EnableCanel (true);
				return messagePanel;
		}
		
		public static PopupMessagePanelController PopupMessagePanel(string title,string message){
				GameObject messageObject = PopupManager.InstantiatePanel("PopupMessagePanel");
				PopupMessagePanelController messagePanel=  messageObject.GetComponent<PopupMessagePanelController>();
				// Init runs before SetInfo, so the panel is set up before its text is filled.
				messagePanel.Init ();
				messagePanel.SetInfo(title,message);
				return messagePanel;
		}

		public static PopupWaitReceiveController PopupWaitReceivePanel(){
				GameObject waitObject = PopupManager.InstantiatePanel("PopupWaitReceive");
				return waitObject.GetComponent<PopupWaitReceiveController> ();
		}

		public static void PopupSettingsPanel(Transform parent){
				PopupManager.InstantiatePanel("PopupSettingsPanel",parent);
		}
		public static PopupTextHintPanelController PopupTextHintPanel(Transform parent,string msg){
				// Created under uiPanel first and then moved under the given parent with its local
				// layout kept.
				GameObject textObject = PopupManager.InstantiatePanel("PopupTextHintPanel");
				textObject.transform.SetParent(parent,false);
				PopupTextHintPanelController textPanel =  textObject.GetComponent<PopupTextHintPanelController>();
				textPanel.SetDesc(msg);
				return textPanel;
		}

		public static GameObject InstantiatePanel(string panelName){
				// The default parent is the main UI panel.
				return InstantiatePanel(panelName,GameManager.Instance.uiPanel);
		}
		public static GameObject InstantiatePanel(string panelName,Transform parent){
				GameObject panelObject = ResourceManager.Instantiate("prefabs/popup",panelName);
				// worldPositionStays is false, so the prefab keeps its authored local position and
				// scale.
				panelObject.transform.SetParent(parent,false);
				return panelObject;
		}

}
