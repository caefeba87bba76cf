using System;
using System.Collections.Generic;

namespace TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial
{
	/// <summary>
	/// Supplies a key/value map, which AddParameter(ITorvatraOpenSocialParameter) accepts as an
	/// alternative to raw pairs or JSON.
	/// </summary>
	public interface ITorvatraOpenSocialParameter
	{
		/// <returns>パラメータ</returns>
		Dictionary<string, object> BuildParameter();
	}

	/// <summary>
	/// Every setter returns the API itself, so a request can be built as one chain and then sent
	/// with ConnectAsync. ClearParameter empties the added parameters so the object can be
	/// refilled.
	/// </summary>
	public interface ITorvatraOpenSocialApi
	{
		/// <param name="method">メソッド</param>
		/// <returns>openSocialApi</returns>
		ITorvatraOpenSocialApi SetMethod( Method method );
		/// <param name="requestType">リクエストタイプ</param>
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi SetRequestType( RequestType requestType );
		/// <param name="guid">Guid</param>
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi SetGuid( Guid guid );
		/// <param name="guid">Guid</param>
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi SetGuid( string guid );
		/// <param name="selector">セレクター</param>
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi SetSelector( Selector selector );
		/// <param name="selector">セレクター</param>
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi SetSelector( string selector );
		/// <param name="id">Id</param>
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi SetId( string id );
		/// <param name="ids">Id</param>
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi SetId( string[] ids );
		/// <param name="ids">Id</param>
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi SetId( List<string> ids );
		/// <param name="key">キー</param>
		/// <param name="value">値</param>
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi AddParameter( string key , object value );
		/// <param name="dict">辞書配列</param>
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi AddParameter( Dictionary<string , object> dict );
		/// <param name="json">パラメータ</param>
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi AddParameter( string json );
		/// <param name="parameter">パラメータ</param>
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi AddParameter( ITorvatraOpenSocialParameter parameter );
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi ClearParameter();
		/// <param name="success">OnSuccessコードブロック</param>
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi SetOnSuccess( TorvatraOpenSocialOnSuccess success );
		/// <param name="cancel">OnCancelコードブロック</param>
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi SetOnCancel( TorvatraOpenSocialOnCancel cancel );
		/// <param name="failure">OnFailureコードブロック</param>
		/// <returns>TorvatraOpenSocialApi</returns>
		ITorvatraOpenSocialApi SetOnFailure( TorvatraOpenSocialOnFailure failure );
		/// <summary>
		/// API送信
		/// </summary>
		void ConnectAsync();
		/// <summary>
		/// 通信中止
		/// </summary>
		void Cancel();
	}
	/// <summary>
	/// Success and failure both deliver a response object, while cancel delivers only the sender.
	/// Handlers for cancel must not expect a body.
	/// </summary>
	public delegate void TorvatraOpenSocialOnSuccess( ITorvatraOpenSocialApi sender , TorvatraOpenSocialResponse response );
	public delegate void TorvatraOpenSocialOnFailure( ITorvatraOpenSocialApi sender , TorvatraOpenSocialResponse response );
	public delegate void TorvatraOpenSocialOnCancel( ITorvatraOpenSocialApi sender );

	/// <summary>
	/// API method
	/// </summary>
	public enum Method
	{
		/// <summary>
		/// Values are implicit from 0 (Get = 0). Reordering changes what each number means.
		/// </summary>
		Get, Put, Post, Delete
	}
	/// <summary>
	/// API リクエストタイプ
	/// </summary>
	public enum RequestType
	{
		Request, Batch
	}

	/// <summary>
	/// API guid設定
	/// </summary>
	public enum Guid
	{
		/// <summary>
		/// Inside this namespace the name Guid binds to this enum, not System.Guid, even with using
		/// System. SetGuid(Guid) therefore takes Me.
		/// </summary>
		Me
	}

	/// <summary>
	/// API selector設定
	/// </summary>
	public enum Selector
	{
		Self, Friends, All
	}
}
