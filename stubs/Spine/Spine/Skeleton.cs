// Stand-in for the Spine runtime's Skeleton, Slot and Attachment (Spine runtime, not available here).
using System;

namespace Spine
{
    /// <summary>A skeleton instance: skin, slots with attachments and colours, all kept by name. Nothing is posed.</summary>
    public class Skeleton
    {
        public SkeletonData data;
        public ExposedList<Slot> slots = new ExposedList<Slot>();
        public Skin skin;
        public bool flipX;

        public Skeleton(SkeletonData data)
        {
            if (data == null) throw new ArgumentNullException("data", "data cannot be null.");
            this.data = data;
            foreach (SlotData sd in data.slots) slots.Add(new Slot(sd));
        }

        public SkeletonData Data { get { return data; } }
        public ExposedList<Slot> Slots { get { return slots; } }
        public Skin Skin { get { return skin; } set { skin = value; } }

        /// <summary>Throws ArgumentException for a skin the data does not declare.</summary>
        public void SetSkin(string skinName)
        {
            Skin found = data.FindSkin(skinName);
            if (found == null) throw new ArgumentException("Skin not found: " + skinName, "skinName");
            skin = found;
        }

        public Slot FindSlot(string slotName)
        {
            foreach (Slot s in slots) if (s.data.name == slotName) return s;
            return null;
        }

        /// <summary>A null attachment name empties the slot; an undeclared slot throws.</summary>
        public void SetAttachment(string slotName, string attachmentName)
        {
            Slot slot = FindSlot(slotName);
            if (slot == null) throw new Exception("Slot not found: " + slotName);
            slot.Attachment = attachmentName == null ? null : new Attachment(attachmentName);
        }
    }

    public class Slot
    {
        public SlotData data;
        public float R = 1, G = 1, B = 1, A = 1;

        public Slot(SlotData data)
        {
            this.data = data;
            SetToSetupPose();
        }

        public Attachment Attachment { get; set; }

        public void SetColor(UnityEngine.Color color)
        {
            R = color.r; G = color.g; B = color.b; A = color.a;
        }

        public void SetToSetupPose()
        {
            R = G = B = A = 1;
            Attachment = data.attachmentName == null ? null : new Attachment(data.attachmentName);
        }

        public override string ToString() { return data.name; }
    }

    public class Attachment
    {
        public Attachment(string name) { Name = name; }

        public string Name { get; }
        public override string ToString() { return Name; }
    }
}
