// Stand-in for the Muneris SDK's virtual-item bundle messages and their acknowledgment.
using System.Collections.Generic;

namespace Muneris.Virtualitem
{
	public enum VirtualItemType
	{
		Consumable,
		NonConsumable
	}

	public class VirtualItem
	{
		private VirtualItemType type;

		public VirtualItem(VirtualItemType type)
		{
			this.type = type;
		}

		public VirtualItemType getType()
		{
			return type;
		}
	}

	public class VirtualItemAndQuantity
	{
		private VirtualItem item;
		private int quantity;

		public VirtualItemAndQuantity(VirtualItem item, int quantity)
		{
			this.item = item;
			this.quantity = quantity;
		}

		public VirtualItem getVirtualItem()
		{
			return item;
		}

		public int getQuantity()
		{
			return quantity;
		}
	}

	public class VirtualItemBundle
	{
		private List<VirtualItemAndQuantity> items;

		public VirtualItemBundle(List<VirtualItemAndQuantity> items)
		{
			this.items = items;
		}

		public List<VirtualItemAndQuantity> getVirtualItemAndQuantities()
		{
			return items;
		}
	}

	public interface IReceiveVirtualItemBundleMessageCallback : ICallback
	{
		void onReceiveVirtualItemBundleMessage(global::Muneris.Messaging.VirtualItemBundleMessage message);
	}

	public interface ISendVirtualItemBundleAcknowledgmentCallback : ICallback
	{
		void onSendVirtualItemBundleAcknowledgment(global::Muneris.Messaging.VirtualItemBundleAcknowledgment acknowledgment,
			global::Muneris.Messaging.VirtualItemBundleAcknowledgment outboxAcknowledgment,
			CallbackContext callbackContext, MunerisException exception);
	}
}

namespace Muneris.Messaging
{
	using global::Muneris.Virtualitem;

	public class VirtualItemBundleMessage
	{
		private VirtualItemBundle bundle;

		public VirtualItemBundleMessage(VirtualItemBundle bundle)
		{
			this.bundle = bundle;
		}

		public VirtualItemBundle getVirtualItemBundle()
		{
			return bundle;
		}

		public SendAcknowledgmentCommand sendAcknowledgment()
		{
			return new SendAcknowledgmentCommand(this);
		}
	}

	public class VirtualItemBundleAcknowledgment
	{
		private VirtualItemBundleMessage message;

		public VirtualItemBundleAcknowledgment(VirtualItemBundleMessage message)
		{
			this.message = message;
		}

		public VirtualItemBundleMessage getMessage()
		{
			return message;
		}
	}

	// Sending the acknowledgment succeeds at once and reaches the registered acknowledgment
	// callbacks with no exception.
	public class SendAcknowledgmentCommand
	{
		private VirtualItemBundleMessage message;

		public SendAcknowledgmentCommand(VirtualItemBundleMessage message)
		{
			this.message = message;
		}

		public void execute()
		{
			VirtualItemBundleAcknowledgment ack = new VirtualItemBundleAcknowledgment(message);
			Callbacks.Deliver<ISendVirtualItemBundleAcknowledgmentCallback>(delegate(ISendVirtualItemBundleAcknowledgmentCallback c) {
				c.onSendVirtualItemBundleAcknowledgment(ack, ack, new CallbackContext(), null);
			});
		}
	}
}
