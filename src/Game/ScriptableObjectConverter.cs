/*
 * TypeConverter that turns ScriptableObjects into compact serializable values and back: a Quest
 * becomes a QuestSerializerPacket, a FlowChart its Filename, anything else its name. ConvertFrom
 * creates a fresh T and repopulates only Quest and FlowChart instances from those values.
 */
using Polenter.Serialization;
using System;
using UnityEngine;

using System.ComponentModel;
using Game;
using System.Globalization;

namespace Game
{
    public class ScriptableObjectConverter<T>: TypeConverter
        where T: ScriptableObject
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            Quest quest = value as Quest;
            if (quest != null)
            {
                return new QuestSerializerPacket(quest.ID, quest.ActiveStates, quest.QuestDescriptionID);
            }

            if (value is FlowChart)
            {
                FlowChart conversation = value as FlowChart;
                return conversation.Filename;
            }

            // Other objects are written as their name, which ConvertFrom reads back into a new,
            // otherwise empty T.
            return ( value as ScriptableObject ).name;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A new instance is created on every call, so each conversion yields a separate
            // object.
            T data = ScriptableObject.CreateInstance(typeof(T)) as T;

            if (data is Quest)
            {
                QuestSerializerPacket packet = value as QuestSerializerPacket;
                (data as Quest).Load(packet.ID);
                (data as Quest).ActiveStates = packet.ActiveStates;
                (data as Quest).QuestDescriptionID = packet.QuestDescriptionID;
            }

            if (data is FlowChart)
            {
                (data as FlowChart).Load(value as string);
            }

            return data;
        }
    }
}
