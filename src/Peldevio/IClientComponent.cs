/*
 * Abstract base for client components. Subclasses supply init, release and update hooks, a gateway
 * channel ID, a component ID and command handling. Each instance owns an EntityFramework built at
 * construction and returned by GetFramework.
 */
using UnityEngine;
using System;
using EntityLibrary;

namespace Peldevio
{
    /// <summary>
    /// ClientComponent基类
    /// </summary>
    public abstract class IClientComponent
	{
		public abstract void OnInit();
		public abstract void OnRelease();
		public abstract void OnUpdate();
		public abstract UInt16 GetGatewayChannelID();
		public abstract int GetComponentID();
		public abstract void OnCommand(string[] CmdStringArray);

		// 获取客户端对象
		public Client TargetClient
		{
			get;
			set;
		} 

		// 获取玩家主Entity
		public virtual Entity GetPlayerEntity()
		{
			// Returns null unless a subclass overrides it.
			return null;
		}

		EntityFramework m_EntityFramework = new EntityFramework(); 
		// 获取Framework对象
		public EntityFramework GetFramework()
		{
			return m_EntityFramework;
		}

    };	 
}
