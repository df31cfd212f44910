/*
 * Base for ranking rows: subclasses implement SetPosition and override only the Visit overloads
 * for the profile kinds they display, the others doing nothing.
 */
using UnityEngine;

using drataVio.models.profiles;

namespace prefabs
{
	public abstract class ARankingEntry : MonoBehaviour, IProfileView
	{

		public abstract void SetPosition(int position);

		#region IProfileView implementation

		public virtual void Visit(IUserProfile profile)
		{
		}

		public virtual void Visit(INpcProfile profile)
		{
		}

		public virtual void Visit(IGroupProfile profile)
		{
		}

		public virtual void Visit(IAdminProfile profile)
		{
		}

		#endregion

	}

}
