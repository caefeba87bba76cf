/*
 * Value type bundling a user id, the exploitId string and the access and security tokens, used
 * from the TORVATRA.OLGID.Unity.Model namespace.
 */
using TORVATRA.OLGID.Unity.Model;

namespace TORVATRA.Unity
{
	public struct LoginInfo
	{
		public string userId;

		public string exploitId;

		public AccessToken accessToken;

		public SecurityToken securityToken;

		/// <summary>
		/// Assigns all four fields in one step.
		/// </summary>
		public LoginInfo(string userId, string exploitId, AccessToken accessToken, SecurityToken securityToken)
		{
			this.userId        = userId;
			this.exploitId     = exploitId;
			this.accessToken   = accessToken;
			this.securityToken = securityToken;
		}
	}
}
