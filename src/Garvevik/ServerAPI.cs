/*
 * Exposes the server calls to game code as methods on a component. Each method forwards its
 * arguments unchanged to the shared Connector, which handles the request and its callbacks. Init
 * has to run first, because every method reads the conn field that Init fills.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Garvevik
{
	/// <summary>
	/// サーバーAPIのラッパークラス
	/// </summary>
	public class ServerAPI : MonoBehaviour , IInitializable{

		/// <summary>
		/// This field stays null until Init runs, and after that it lets the calls below skip the
		/// singleton lookup.
		/// </summary>
		protected Connector conn;
		
		/// <summary>
		/// Called by GarvevikSystem.InitComponent right after AddComponent, so the Connector
		/// singleton must already exist.
		/// </summary>
		public void Init(){
			conn = SingletonMonoBehaviour<Connector>.Instance;
		}

		/// <summary>
		/// onError is optional in every method here and is forwarded as given, null included.
		/// </summary>
		public void SignUp(Connector.Response response,Connector.ResponseOnError onError = null){
			conn.SignUp(response , onError);
		}

		public void StatusCheck(Connector.Response response , Connector.ResponseOnError onError = null){
			conn.StatusCheck(response , onError);
		}

		public void TwitterCount(Connector.Response response , Connector.ResponseOnError onError = null){
			conn.TwitterCount(response , onError);
		}
		
		public void LineCount(Connector.Response response , Connector.ResponseOnError onError = null){
			conn.LineCount(response , onError);
		}

		/// <summary>
		/// Connector receives the same dictionary object, not a copy, so changes either side makes
		/// to it are shared.
		/// </summary>
		public void GetRelationCodeAndPassword(Dictionary<string, string> saveData, Connector.Response response , Connector.ResponseOnError onError = null){
			conn.GetRelationCodeAndPassword(saveData, response , onError);
		}
		
		public void GetRelationData(string relationCode , string password , Connector.Response response , Connector.ResponseOnError onError = null){
			conn.GetRelationData(relationCode , password , response , onError);
		}

		public void GetNewsData(Connector.Response response , Connector.ResponseOnError onError = null){
			conn.GetNewsData(response , onError);
		}
		
		public void GetPickup(Connector.Response response , Connector.ResponseOnError onError = null){
			conn.GetPickup(response , onError);
		}
	}
}
