/*
 * Immutable record of one companion topic trigger, bundling the companion, axis, topic and change
 * strength; the constructor fills all four readonly fields, which cannot be reassigned afterwards.
 */
using Game.GameData;

namespace Game
{
    public struct CompanionTopicTriggerEvent
    {
        public readonly CompanionGameData Companion;
        public readonly Axis Axis;
        public readonly TopicGameData Topic;
        public readonly ChangeStrengthGameData ChangeStrength;

        public CompanionTopicTriggerEvent(CompanionGameData companion, Axis axis, TopicGameData topic, ChangeStrengthGameData changeStrength)
        {
            Companion = companion;
            Axis = axis;
            Topic = topic;
            ChangeStrength = changeStrength;
        }
    }
}
