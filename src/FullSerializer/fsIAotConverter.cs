/*
 * Declares fsIAotConverter, whose implementers expose a model Type and an fsAotVersionInfo.
 */
using System;

namespace FullSerializer
{
	public interface fsIAotConverter
	{
		Type ModelType { get; }
		fsAotVersionInfo VersionInfo { get; }

	}
}
