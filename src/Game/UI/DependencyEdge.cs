using System;

namespace Game.UI
{
	/// <summary>
	/// One step of a dirty signal: from a layout to a dependent, for one dependency type. A signal
	/// that meets an edge it already took has gone round a cycle.
	/// </summary>
	public struct DependencyEdge : IEquatable<DependencyEdge>
	{
		public readonly IUILayoutComponent From;

		public readonly IUILayoutComponent To;

		public readonly DependencyType Type;

		public DependencyEdge(IUILayoutComponent from, IUILayoutComponent to, DependencyType type)
		{
			From = from;
			To = to;
			Type = type;
		}

		public bool Equals(DependencyEdge other)
		{
			return ReferenceEquals(From, other.From) && ReferenceEquals(To, other.To) && Type == other.Type;
		}

		public override bool Equals(object obj)
		{
			return obj is DependencyEdge && Equals((DependencyEdge)obj);
		}

		public override int GetHashCode()
		{
			int hash = (From == null) ? 0 : From.GetHashCode();
			hash = hash * 31 + ((To == null) ? 0 : To.GetHashCode());
			return hash * 31 + (int)Type;
		}

		public override string ToString()
		{
			return string.Format("{0} -> {1} ({2})", From, To, Type);
		}
	}
}
