/*
 * Internal enums of bit flags and choice codes. RevocationCheckFlags.WholeChain and every
 * TrustProviderFlags value is a single bit, while StateAction counts from 0 to 4. UiChoice and
 * UnionChoice start at 1, so their later members follow as 2, 3 and so on; AllocMethod and
 * UIContext start at 0.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Norvator.Common.Utils
{
	internal enum AllocMethod
	{
		HGlobal,
		CoTaskMem
	};

	internal enum RevocationCheckFlags
	{
		None = 0,
		WholeChain = 0x00000001
	};

	internal enum StateAction
	{
		Ignore = 0x00000000,
		Verify = 0x00000001,
		Close = 0x00000002,
		AutoCache = 0x00000003,
		AutoCacheFlush = 0x00000004
	};

	internal enum TrustProviderFlags
	{
		UseIE4Trust = 0x00000001,
		NoIE4Chain = 0x00000002,
		NoPolicyUsage = 0x00000004,
		RevocationCheckNone = 0x00000010,
		RevocationCheckEndCert = 0x00000020,
		RevocationCheckChain = 0x00000040,
		RecovationCheckChainExcludeRoot = 0x00000080,
		Safer = 0x00000100,
		HashOnly = 0x00000200,
		UseDefaultOSVerCheck = 0x00000400,
		LifetimeSigning = 0x00000800
	};

	internal enum UIContext
	{
		Execute,
		Install
	};

	internal enum UiChoice
	{
		All = 1,
		NoUI,
		NoBad,
		NoGood
	};

	internal enum UnionChoice
	{
		File = 1,
		Catalog,
		Blob,
		Signer,
		Cert
	};
}
