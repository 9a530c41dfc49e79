using System;

using Pr22.Prins;
using Pr22.Control;

namespace Pr22
{
	/// <summary>
	/// Représente la collection des ressources périphériques disponibles sur un équipement.
	/// </summary>
	public class Peripherals : IDisposable
	{
		internal gxModule ApiHandle;
		private Information _Info;
		private UserData _UD;
		private bool Disposed;

		#region constructor
		internal Peripherals(gxModule handle)
		{
			ApiHandle = handle;
			_Info     = null;
		}
		#endregion

		#region IDisposable Members
		
		/// <summary>
		/// Implémente l'interface IDisposable pour la désallocation des ressources
		/// occupées par cet objet. Il est appelé par l'opérateur {}.
		/// </summary>
		public void Dispose()
		{
			// Dispose only releases the cached Information; the UserData instance and the module
			// handle are left alone, and the Disposed flag keeps a second call from releasing Info
			// twice.
			lock(this)
			if (!Disposed)
			{
				if (_Info != null) _Info.Dispose();
				GC.SuppressFinalize(this);
				Disposed = true;
			}
		}

		/// <summary>
		/// Desctructeur automatique appelé par le GarbageCollector en fin d'utilisation
		/// ou en cas d'exception.
		/// </summary>
		~Peripherals()
		{
			// Exceptions are swallowed because a finalizer must never throw; Info may already be
			// released by Dispose or by its own finalizer.
			try
			{
				if (_Info != null) _Info.Dispose();
			} catch (Exception) {}
		}
		#endregion

		/// <summary>
		/// Surcharge de ToString() retournant le nom de l'équipement
		/// </summary>
		/// <returns>Le nom de l'équipement</returns>
		public override string ToString()
		{
			return Info.DeviceName;
		}

		/// <summary>
		/// Obtient, via une requette de type GetDeviceInfo des informations sur l'équipement
		/// </summary>
		public Information Info
		{
			get
			{
				// Created lazily and cached, so the device query runs at most once per Peripherals
				// until it is disposed.
				if (_Info==null)
					_Info=new Information(ApiHandle);

				return _Info;
			}
		}


        /// <summary>
        /// Obtient un objet PowerControl permettant contrôler la mise en veille des périphériques.
        /// </summary>
        public PowerControl PowerControl
        {
            // A new PowerControl is built on every read; nothing is cached or disposed here.
            get { return new PowerControl(ApiHandle); }
        }

		/// <summary>
		/// Obtient une collection ayant toutes les diodes lumineuses factices (LED) 
		/// pour le contrôle du statut de la station 
		/// (on, blinking, off, red, orange, yellow, green, blue, white,...)
		/// </summary>  
		public System.Collections.Generic.List<StatusLed> StatusLeds    
		{
			get
			{
				System.Collections.Generic.List<Control.StatusLed> _sl = new System.Collections.Generic.List<Control.StatusLed>();
				try
				{
					// Each array entry gives one LED colour, and its position becomes the LED bit
					// mask, e.g. the third entry gets 1<<2 = 4. If the device reports no LED list,
					// the General exception yields an empty list instead.
					int[] t = this.Info.ToVariant().GetChild(Tags.HWC_STATUSLED).ToIntArray();
					
					for(int i = 0; i < t.Length; i++)
					{
						_sl.Add(new StatusLed(this.ApiHandle, (StatusLed.Color)t[i], 1<<i));
					}

				} 
				catch(Exceptions.General) 
				{
				}

				return(_sl);
			}                   
		}

		/// <summary>
		/// Obtient une pseudo diode lumineuse globalisée pour le contrôle du statut de la station.
		/// </summary>
		private Pr22.Control.StatusLed GetGlobalStatusLed()
		{
			// Mask 0xff addresses the first eight LED bits together, matching masks 1<<0 through
			// 1<<7 handed out by StatusLeds.
			return(new Pr22.Control.StatusLed(this.ApiHandle, Pr22.Control.StatusLed.Color.On, 0xff));

		}

		/// <summary>
		/// Obtient l'instance de la classe UserData donnant accès à la zone mémoire 
		/// réservée aux données spécifiques
		/// </summary>
		public UserData UserData
		{
			get
			{
				// Created lazily and cached; Dispose does not release it.
				if (_UD==null)
					_UD=new UserData(ApiHandle);

				return _UD;
			}
		}


		/// <summary>
		/// Classe interne représentant les informations disponibles sur l'équipement
		/// en provenance d'une requette interne de type GetDeviceInfo.
		/// Par exemple le type de l'équipement, les périphériques disponibles,
		/// le statut de fonctionnement ...
		/// </summary>
		public class Information : IDisposable
		{
			private Util.Variant Info;
			private bool Disposed;
			public readonly string DeviceName;

			internal Information(gxModule handle)
			{
				PR_PARM_PRAPI_GETDEVICEINFO parm = new PR_PARM_PRAPI_GETDEVICEINFO();
				// The output variant is cleared before the call so that the module fills in a
				// fresh handle.
				parm.DevInfo._variant = IntPtr.Zero;

				parm = (PR_PARM_PRAPI_GETDEVICEINFO)handle.Call(Calls.GETDEVICEINFO_V, parm);
				Util.Variant vInfo = new Util.Variant(parm.DevInfo);
				// Item 0 of the returned tree holds the device name; the remaining data is kept
				// through the path lookup below.
				DeviceName = vInfo[0].ToString();
				Info       = vInfo.GetItemByPath("L/V=" + 0);
			}
			
			#region IDisposable Members

			public void Dispose()
			{
				lock(this)
				if (!Disposed)
				{
					// The flag is set before Leave so that a Leave that throws cannot lead to a
					// second release through Dispose.
					Disposed=true;
					GC.SuppressFinalize(this);
					Info.Leave();                    
				}
			}

			~Information()
			{
				try
				{
					Info.Leave();
				} catch (Exception) {}
			}
			#endregion

            /// <summary>
            /// Permet d'accèder à le structure des données sous forme d'un arbre de type
            /// Pr22.Util.Variant.
            /// </summary>
            /// <returns>Le noeud racine de l'arbre des informations.</returns>
			public Pr22.Util.Variant ToVariant()
			{
				// Returns a new wrapper around the same node, so a caller disposing it does not
				// release Info.
				return new Pr22.Util.Variant(Info);
			}
		}
	}
}
