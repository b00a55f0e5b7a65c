/*
 * Receives takeover and virtual-item callbacks from the ad service and turns them into game
 * actions. A takeover stops the default music once its view has loaded, and the music resumes when
 * the request ends or fails. Rewarded items arrive as a bundle message, which is acknowledged
 * first. Only when the acknowledgment callback reports no exception are the bundle's consumable
 * items granted, as gems, through the controller.
 */
using System;
using Muneris;
using UnityEngine;

using Muneris.Messaging;
using Muneris.Takeover;
using Muneris.Virtualitem;

public class MunerisCallbacks : ICallback, ITakeoverCallback,
											IReceiveVirtualItemBundleMessageCallback,
											ISendVirtualItemBundleAcknowledgmentCallback
{
	//Takeover
	public void onStartTakeoverRequest(TakeoverEvent takeoverEvent)
	{
		Debug.Log("Muneris5>>>>>> OnTakeoverRequestStart ++++++++++++");
		takeoverEvent.useRootViewOrActivity();
	}
	
	public void onLoadTakeover(TakeoverEvent takeoverEvent, TakeoverResponse takeoverResponse)
	{
		Debug.Log("Muneris5>>>>>> OnTakeoverLoaded ++++++++++++");
		// Music is stopped only after a view has actually loaded. It is resumed in
		// onEndTakeoverRequest or in onFailTakeover.
		takeoverResponse.showBuiltInView();
		Manager.Audio.StopDefaultMusicAsync();
	}
	
	public void onDismissTakeover(TakeoverEvent takeoverEvent)
	{
		Debug.Log("Muneris5>>>>>> OnTakeoverDismiss ++++++++++++");
	}
	
	public void onEndTakeoverRequest(TakeoverEvent takeoverEvent)
	{
		Debug.Log("Muneris5>>>>>> OnTakeoveRequestEnd ++++++++++++");
		Manager.Audio.ResumeDefaultMusicAsync();
	}
	
	public void onFailTakeover(TakeoverEvent takeoverEvent, MunerisException exception)
	{
		Manager.Audio.ResumeDefaultMusicAsync();
		Debug.Log("Muneris5>>>>>> OnTakeoverFail ++++++++++++ ");
		Debug.Log("No " + takeoverEvent.getEvent() + " Available!");
	}

	public void onReceiveVirtualItemBundleMessage(VirtualItemBundleMessage message)
	{
	    Debug.Log(">MUN5.1>>>>>: onReceiveVirtualItemBundleMessage ");
        // Nothing is granted here. Granting waits for onSendVirtualItemBundleAcknowledgment, so a
        // reward is applied only after the acknowledgment has been sent without error.
        message.sendAcknowledgment().execute();	
	}

	public void onSendVirtualItemBundleAcknowledgment(VirtualItemBundleAcknowledgment acknowledgment, 
														VirtualItemBundleAcknowledgment outboxAcknowledgment,
														CallbackContext callbackContext, 
														MunerisException exception)
	{
		Debug.Log(">MUN5.1>>>>>: Virtual acknowledgment enter.");
		if(exception == null)
			{
			    VirtualItemBundle bundle = acknowledgment.getMessage().getVirtualItemBundle();
			    
				foreach(VirtualItemAndQuantity vi in bundle.getVirtualItemAndQuantities())
				{
	                VirtualItem i = vi.getVirtualItem();
	                //grant the item here! for now it is a gems
	                int quantity = vi.getQuantity();
					
					if (i.getType() == VirtualItemType.Consumable)
					{
						Debug.Log(">MUN5.1>>>>>: You have received " + quantity + " points!");
						// Every consumable is granted as gems, whatever the item. "Gems" must
						// match a BuyUnit member name because the controller parses it with
						// Enum.Parse; for example, a bundle with one consumable of quantity 20
						// grants 20 gems and shows one pop-up.
						Manager.MunerisController.onVideoRewardSucceeded("Gems", quantity);
					}
					else if (i.getType() == VirtualItemType.NonConsumable)
					{
						Debug.Log(">MUN5.1>>>>>: Item not consumable.");
					}
				}
			}
			else
			{
				Debug.Log(">MUN5.1>>>>>: Exception not null.");
			}
	}	
}
