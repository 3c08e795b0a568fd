/*
 * Music-state key made of a category and an optional ID; a non-empty ID marks the state as custom.
 * CreateCopy builds a new instance from the same two fields, and ToString appends the ID only for
 * custom states.
 */
using System;
using Onyx;
using Game;
using Game.GameData;

public class AmbientMusicState : IDynamicMusicState {

	public AmbientMusicState(AmbientMusicStateType category, string id) {
		Category = category;
		ID = id;
	}

	public IDynamicMusicState CreateCopy() {
		return new AmbientMusicState(Category, ID);
	}

	public bool IsCustom {
		get { return !String.IsNullOrEmpty(ID); }
	}

	public override bool Equals(object obj) {
		AmbientMusicState arg = obj as AmbientMusicState;
		if(arg == null) {
			return false;
		}

		// Two states are equal only when both are AmbientMusicState with the same Category and
		// StringUtility.EqualOrdinal accepts their IDs.
		return Category == arg.Category && StringUtility.EqualOrdinal(ID, arg.ID, true);
	}

	public override int GetHashCode() {
		// A null ID contributes zero, so states without an ID hash by Category alone.
		return Category.GetHashCode() ^ (ID != null ? ID.GetHashCode() : 0);
	}

	public override string ToString() {
		return Category + (IsCustom ? ", " + ID : String.Empty);
	}

	public AmbientMusicStateType Category;
	public string ID;
}
