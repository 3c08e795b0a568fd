/*
 * Declares GetUniqueID, which hands back one Guid per implementing object.
 */
using System;

namespace Onyx
{
	public interface IUniqueID
	{
		Guid GetUniqueID();
	}
}
