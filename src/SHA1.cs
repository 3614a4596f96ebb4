/*
 * Declares a static class named SHA1 with no members.
 */
using System.Security.Cryptography;

namespace ScourgeBringer
{
	static class SHA1
	{

	}
}
