using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace SPFX
{
	// SPFX カメラコンポーネント (取り扱いの注意/Handling Attentions)
	// 
	// [共通の制限事項]
	// (1) リアルタイムで描画バッファを変更しないこと。
	// (2) カメラの親子関係や相対位置を変更しないこと。
	//     (カメラの移動は、移動用の動きのみを用意し、親はゼロポジションとする)
	// 
	// [マルチパスレンダリングをする場合(共通)の制約]
	// (3) 複数パスによる描画は行わない。
	// (4) Post FX の多重掛けは行わない。
	//     (Bloom、Color Grading、Depth of Field、Motion Blur、[Anti Aliasing (FXAA と TAA のみ)])
	// 
	// [カメラスタック(Overlay カメラ)の組み合わせの制約]
	// (5) Screen Space-Camera のレンダーバッファに対してのみ掛ける。
	//     (ビューポート領域を減らさない)
	//     (${SPFX-Temporary}/FullCamera.unity のサンプル参照)
	// (6) カメラは、重ね掛けしない。
	// (7) カメラスタックをする場合は、下記をオフに設定する。
	//     (Bloom、Color Grading、Dither、Depth of Field、Lens Distortion、Motion Blur、[Anti Aliasing])
	// (8) dev/mobile/postfx/stack_cameraeffects を残さない。
	// 
	// [Built-in]
	// (9) HDRで描画する。(OpenGL ES では 16bits depth を推奨)
	// (10) Depth of Field で使用した情報を SPFX カメラに渡さない。
	// 
	// [HDRP]
	// (11) カスタムパスを指定する(${SPFXSampleCustomPassClass})
	// (12) DXR を使用しない
	// 
	public class SPFXCamera : MonoBehaviour
	{
		// Camera アタッチのカメラAPI インスタンス
		private Camera RefCamera;

		// Billboard カメラとして登録済みか
		// OnEnable～OnDisable間
		private bool RequiredBillboardCamera = false;

		// ライティング情報
		[Header("■ Lighting Info")]
		public Light TargetLight;			// 平行光源

		// 描画カメラの指定タイプ
		[Header("■ Billboard Target Camera")]
		public bool BillboardCamera = false;   // BillboardCamera オフ = カリング専用カメラ

		// DirectX 系グラフィックス API の場合
		[Header("■ Vertical Reverse (on DX9/DX11/DX12/Metal/PS4)")]
		public bool VRevDirectX = false;

		// Metal の場合
		public bool VRevMetal = false;

		// PS4 の場合
		public bool VRevPS4 = false;

		// 垂直反転の実体
		private bool VerticalReverse;

		// シーンのライティング情報に対応する係数
		[Range(0.0f, 1.0f)]
		public float SceneLightScale = 1.0f;

		// シーンのアンビエントに対応する係数
		[Range(0.0f, 1.0f)]
		public float SceneAmbientScale = 1.0f;

		// 描画先のレイヤ
		[Header("■ VFX Draw Layer")]
		public eDrawLayer[] DrawLayerTable = new eDrawLayer[] {
			eDrawLayer.Transparent,	// VFX_Transparent
		};
		/// <summary>
		/// Unity creates this component itself, through AddComponent or the scene, rather than by
		/// direct construction.
		/// </summary>
		protected SPFXCamera() { }

		// [有効化]
		private void OnEnable()
		{
			// Billboardcamera 適用チェック
			RequiredBillboardCamera = BillboardCamera;
			// RequiredBillboardCamera latches BillboardCamera here so OnDisable pops exactly what
			// was pushed, even if the public flag changes in between. Awake has already set
			// RefCamera.
			if (RequiredBillboardCamera)
			{
				// Billboard用カメラ登録
				SPFXSystem.PushBillboardCamera(RefCamera);
			}

			// グラフィックスAPI固有の対応
			switch (SystemInfo.graphicsDeviceType)
			{
				// DirectX
				case GraphicsDeviceType.Direct3D9:
				// Any other graphics API leaves VerticalReverse unchanged, which is false unless
				// an earlier enable set it.
				case GraphicsDeviceType.Direct3D11:
				case GraphicsDeviceType.Direct3D12:
					VerticalReverse = VRevDirectX;
					break;

				// Metal
				case GraphicsDeviceType.Metal:
					VerticalReverse = VRevMetal;
					break;

				// PS4
				case GraphicsDeviceType.PlayStation4:
					VerticalReverse = VRevPS4;
					break;
			}
		}
		/// <summary>
		/// Pops only when OnEnable pushed, keeping push and pop paired.
		/// </summary>
		private void OnDisable()
		{
			// Billboardcamera が有効になっているかチェック
			if (RequiredBillboardCamera)
			{
				// Billboard用の使用終わり
				SPFXSystem.PopBillboardCamera(RefCamera);
			}
		}

		// [アウェイク]
		private void Awake()
		{
			// APIのゲットをしておく
			RefCamera = gameObject.GetComponent<Camera>();
		}

		// [スタート]
		private void Start()
		{
			// システム初期化
			SPFXSystem.Initialize();
		}

		// [描画後]
		private void OnPostRender()
		{
			// 描画
			SPFXSystem.RenderingAll(RefCamera, TargetLight, IntPtr.Zero, IntPtr.Zero,
									VerticalReverse, DrawLayerTable, eDebugInfoType.Disable, false, SceneLightScale, SceneAmbientScale);
		}
	}
} // end namespace SPFX
