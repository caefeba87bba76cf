/*
 * Turns a numeric link type from server data into a screen change or an external page, and gives
 * the matching button label. LinkButton mostly forwards to the GlobalMenu singleton, with types 6
 * and 11 to 14 all going to OnCustom with the type number passed through. Type 10 opens the given
 * URL, 99 opens a store page and 100 goes home through CommonMenuView. LinkText covers the same
 * types except 11 to 14, for which, as for any unknown type, it returns an empty string.
 */
using Manager;
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using UnityEngine.Events;
using LitJson;
using UnityEngine.Purchasing;

public class CommonLink : SingletonMonoBehaviourFast<CommonLink> {


    /// <summary>
    /// リンク設定送信
    /// </summary>
   public void LinkButton( int linkType, string loadUrl )
   {
        // Any type not listed falls through every branch and does nothing.
        if( linkType == 1 )
        {//ガチャへ
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnGacha();
        }
        else if( linkType == 2 )
        {//ショップへ
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnShop();
        }
        else if( linkType == 3 )
        {//クエスト
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnQuest();
        }
        else if( linkType == 4 )
        {//イベント
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnEvent();
        }
        else if( linkType == 5 )
        {//ユーザー情報
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnProfile();
        }
        else if( linkType == 6 )
        {//カスタム
            // OnCustom receives the link type itself, so one entry point serves 6, 11, 12, 13 and
            // 14.
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnCustom( 6 );
        }
        else if( linkType == 7 )
        {//フレンド
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnFriend();
        }
        else if( linkType == 8 )
        {//ミッション
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnMission();
        }
        else if( linkType == 9 )
        {//パーティ編成
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnParty();
        }
        else if( linkType == 11 )
        {//ギフト
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnCustom( 11 );
        }
        else if( linkType == 13 )
        {
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnCustom( 13 );
        }
        else if( linkType == 12 )
        {//背景画像の設定
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnCustom( 12 );
        }
        else if( linkType == 14 )
        {
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnCustom( 14 );
        }
        else if( linkType == 10 )
        {//外部ページ
            // A null or empty URL is ignored rather than passed to OpenURL.
            if( loadUrl != null && loadUrl != string.Empty )
            {
                Application.OpenURL( loadUrl );
            }
        }
        else if( linkType == 99 )
        {//レビューする
            // Only sub-platform 3 opens a store page; on any other value this type does nothing.
            if (EnvironmentManager.SubPlatformId() == 3) //3 : Android
            {
                Application.OpenURL( string.Format( "https://play.google.com/store/apps/details?id={0}&hl=ja", "com.example.project" ) );
            }

        }
        else if( linkType == 100 )
        {//ホームに戻る
            SingletonMonoBehaviourFast<CommonMenuView>.Instance.OnHome();
        }

    }


    /// <summary>
    /// ボタンテキスト情報
    /// </summary>
    public string LinkText(int linkType)
    {
        // Starts empty so an unmatched type yields an empty label.
        string linkText = string.Empty;
        if (linkType == 1)
        {
            linkText = "ガチャへ";
        }
        else if (linkType == 2)
        {
            linkText = "ショップへ";
        }
        else if (linkType == 3)
        {
            linkText = "クエストへ";
        }
        else if (linkType == 4)
        {
            linkText = "イベントへ";
        }
        else if (linkType == 5)
        {
            linkText = "プロフィールへ";
        }
        else if (linkType == 6)
        {
            linkText = "カスタムへ";
        }
        else if (linkType == 7)
        {
            linkText = "フレンドへ";
        }
        else if (linkType == 8)
        {
            linkText = "ミッションへ";
        }
        else if (linkType == 9)
        {
            linkText = "パーティへ";
        }
        else if (linkType == 10)
        {
            linkText = "外部ページへ";
        }
         else if (linkType == 99)
        {
            linkText = "レビューする";
        }
        else if( linkType == 100 )
        {//ホームに戻る
            linkText = "ホームへ";
        }

        return linkText;
    }

}
