/*
 * Draws its texture as a grid mesh of _pointx by _pointy vertices and makes the vertices wobble
 * after the object moves. Init sizes the RectTransform from the texture, builds positions, UVs and
 * triangle indices, and stores them in _list_backup and _list_index, which OnPopulateMesh hands to
 * Unity each time the mesh is rebuilt. SetTexture must come before Init. After each change of
 * local position, Update runs a cosine oscillation along the direction back toward the old
 * position for _quakeContinueTime seconds, scaling each vertex by its entry in _vertexWeight. Init
 * sets every weight to 0, so vertices move only where that public array is given other values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class UGUIVertexAnimationImage : Graphic
{
	[SerializeField]
	private Texture _texture;

	/// <summary>
	/// Grid resolution: with 30 by 30 the mesh has 900 vertices and 29 by 29 cells.
	/// </summary>
	private int _pointx = 30;

	private int _pointy = 30;

	private Vector3 _lastPosition = Vector3.zero;

	private Vector3 _moveDirection = Vector3.zero;

	public float _quakeValue = 10f;

	public float _quakeContinueTime = 1f;

	private Vector3[] _basePositon;

	public float[] _vertexWeight;

	public List<UIVertex> _list_backup = new List<UIVertex>();

	public List<int> _list_index = new List<int>();

	private float _radian;

	private float _nowQuakeTime = 0f;

	public void SetTexture(Texture tex)
	{
		_texture = tex;
	}

	public override Texture mainTexture => _texture;

	public void Init(float base_size, float quake_value, float quake_time)
	{
		_list_backup.Clear();
		_list_index.Clear();

		_quakeValue = quake_value;
		_quakeContinueTime = quake_time;

		// Example: a 200 by 100 texture with base_size 2 gives a 400 by 200 rectangle.
		this.GetComponent<RectTransform>().sizeDelta = new Vector2((float)_texture.width * base_size, (float)_texture.height * base_size);

		float width = this.GetComponent<RectTransform>().sizeDelta.x;
		float height = this.GetComponent<RectTransform>().sizeDelta.y;
		_lastPosition = Vector3.zero;
		_moveDirection = Vector3.zero;
		_radian = 0f;
		_nowQuakeTime = 0f;

		// The padded size and start offsets centre the grid: the first column lands at -width/2
		// and the first row at +height/2, with rows stepping downward because height2 is negative.
		// For width 300, the columns run from -150 to about 149.67.
		float width2 = width + width / (float)this._pointx;
		float height2 = -height - height / (float)this._pointy;
		float startPosx = -width2 / 2f + width / (float)this._pointx / 2f;
		float startPosy = -height2 / 2f - height / (float)this._pointy / 2f;

		// Each cell takes two triangles, six indices, giving 29 × 29 × 6 = 5046 for the default
		// grid.
		int triangleElementNum = (this._pointx - 1) * 6;
		triangleElementNum *= this._pointy - 1;
		int[] trianglesArray = new int[triangleElementNum];
		Vector3[] verticsArray = new Vector3[this._pointx * this._pointy];
		Vector2[] uvArray = new Vector2[this._pointx * this._pointy];

		// The first two rows are laid out interleaved. Indices 0 to 3 are the corners of the first
		// cell, and the loop below adds each further column's top and bottom vertex as a pair.
		verticsArray[0] = new Vector3(width2 / (float)this._pointx + startPosx, startPosy, 0f);
		verticsArray[1] = new Vector3(startPosx, height2 / (float)this._pointy + startPosy, 0f);
		verticsArray[2] = new Vector3(startPosx, startPosy, 0f);
		verticsArray[3] = new Vector3(width2 / (float)this._pointx + startPosx, height2 / (float)this._pointy + startPosy, 0f);

		trianglesArray[0] = 0;
		trianglesArray[1] = 1;
		trianglesArray[2] = 2;
		trianglesArray[3] = 0;
		trianglesArray[4] = 3;
		trianglesArray[5] = 1;

		uvArray[0] = new Vector2(1f / ((float)this._pointx - 1f), 1f);
		uvArray[1] = new Vector2(0f, 1f - 1f / ((float)this._pointy - 1f));
		uvArray[2] = new Vector2(0f, 1f);
		uvArray[3] = new Vector2(1f / ((float)this._pointx - 1f), 1f - 1f / ((float)this._pointy - 1f));

		for (int j = 2, k = 4; j < _pointx; j++)
		{
			verticsArray[k] = new Vector3(width2 / (float)_pointx * (float)j + startPosx, startPosy, 0f);
			verticsArray[k + 1] = new Vector3(width2 / (float)_pointx * (float)j + startPosx, height2 / (float)_pointy + startPosy, 0f);
			uvArray[k] = new Vector2(1f / ((float)_pointx - 1f) * (float)j, 1f);
			uvArray[k + 1] = new Vector2(1f / ((float)_pointx - 1f) * (float)j, 1f - 1f / ((float)_pointy - 1f));
			k += 2;
		}

		for (int i = 4, j = 6; j < (_pointx - 1) * 6; i += 2, j += 6)
		{
			trianglesArray[j] = i;
			trianglesArray[j + 1] = i - 1;
			if (j == 6)
			{
				trianglesArray[j + 2] = 0;
			}
			else
			{
				trianglesArray[j + 2] = i - 2;
			}
			trianglesArray[j + 3] = i;
			trianglesArray[j + 4] = i + 1;
			trianglesArray[j + 5] = i - 1;
		}

		// From the third row on, vertices are stored in grid order at column i % _pointx and row i
		// / _pointy. The u coordinate runs from 0 to 1 across, and v runs from 1 at the top to 0
		// on the last row.
		for (int i = _pointx * 2; i < _pointx * _pointy; i++)
		{
			verticsArray[i] = new Vector3(width2 / (float)_pointx * (float)(i % _pointx) + startPosx, height2 / (float)_pointy * (float)(i / _pointy) + startPosy, 0f);
			if (i < _pointx * _pointy - _pointx)
			{
				uvArray[i] = new Vector2(1f / ((float)_pointx - 1f) * (float)(i % _pointx), 1f - 1f / (float)(_pointy - 1) * (float)(i / _pointy));
			}
			else
			{
				uvArray[i] = new Vector2(1f / ((float)_pointx - 1f) * (float)(i % _pointx), 0f);
			}
		}

		// The second row of cells joins the interleaved bottom vertices (odd indices from 3) to
		// the third row; later rows join consecutive plain rows.
		if ((_pointx - 1) * 6 < triangleElementNum)
		{
			int i = _pointx * 2;
			int j = 3;
			for (int k = (_pointx - 1) * 6; k < (_pointx - 1) * 6 * 2; k += 6)
			{
				trianglesArray[k] = j;
				trianglesArray[k + 1] = i;
				trianglesArray[k + 2] = j - 2;
				trianglesArray[k + 3] = j;
				trianglesArray[k + 4] = i + 1;
				trianglesArray[k + 5] = i;
				j += 2;
				i++;
			}
			i = _pointx * 3;
			int l = 2;
			while ((_pointx - 1) * 6 * l < triangleElementNum)
			{
				for (int k = (this._pointx - 1) * 6 * l; k < (this._pointx - 1) * 6 * (l + 1); k += 6)
				{
					trianglesArray[k] = j;
					trianglesArray[k + 1] = i;
					trianglesArray[k + 2] = j - 1;
					trianglesArray[k + 3] = j;
					trianglesArray[k + 4] = i + 1;
					trianglesArray[k + 5] = i;
					j++;
					i++;
				}
				l++;
				j = _pointx * l + 1;
				i = _pointx * (l + 1);
			}
		}

		_basePositon = verticsArray;
		_vertexWeight = new float[_pointx * _pointy];

		for (int k = 0; k < _pointx * _pointy; k++)
		{
			_vertexWeight[k] = 0f;
		}

		List<UIVertex> list = new List<UIVertex>();
		List<int> list2 = new List<int>();

		for (int k = 0; k < verticsArray.Length; k++)
		{
			UIVertex simpleVert = UIVertex.simpleVert;
			simpleVert.position = verticsArray[k];
			simpleVert.uv0 = uvArray[k];
			list.Add(simpleVert);
		}

		_list_backup = list;

		for (int k = 0; k < trianglesArray.Length; k++)
		{
			list2.Add(trianglesArray[k]);
		}

		_list_index = list2;
	}

	protected override void OnPopulateMesh(VertexHelper vh)
	{
		// Writes the current color into every stored vertex before sending them, so a color change
		// shows on the next rebuild. Before Init both lists are empty and nothing is drawn.
		vh.Clear();
		for (int i = 0; i < _list_backup.Count; i++)
		{
			UIVertex vert = _list_backup[i];
			vert.color = color;
			_list_backup[i] = vert;
		}
		vh.AddUIVertexStream(_list_backup, _list_index);
	}

	public void ColorCheckUpdate()
	{
		for (int i = 0; i < _list_backup.Count; i++)
		{
			UIVertex simpleVert = UIVertex.simpleVert;
			simpleVert.position = _list_backup[i].position;
			simpleVert.uv0 = _list_backup[i].uv0;
			simpleVert.color = color;

			_list_backup[i] = simpleVert;
		}
		SetVerticesDirty();
	}

	private void Update()
	{
		if (_vertexWeight.Length > 0)
		{
			// A move on any axis restarts the wobble: the direction points from the new position
			// back to the old one and the timer is refilled. After Init the remembered position is
			// zero, so any non-zero start position also triggers it.
			if (_lastPosition.x != this.gameObject.transform.localPosition.x || _lastPosition.y != this.gameObject.transform.transform.localPosition.y || _lastPosition.z != this.gameObject.transform.transform.localPosition.z)
			{
				_moveDirection = _lastPosition - this.gameObject.transform.transform.localPosition;
				_lastPosition = this.gameObject.transform.transform.localPosition;
				_moveDirection.Normalize();
				_radian = 0f;
				_nowQuakeTime = _quakeContinueTime;
			}

			if (_nowQuakeTime > 0f)
			{
				_nowQuakeTime -= Time.deltaTime;
				// The phase advances 3.5 turns per second and wraps to 0 after 360 degrees.
				_radian += Time.deltaTime * 360f * 3.5f;
				if (_radian > 360f)
				{
					_radian = 0f;
				}

				// The offset shrinks as _nowQuakeTime runs down. With _quakeValue 10, weight 1,
				// 0.5 s left and a cosine of 1, a vertex moves 5 units.
				Vector3 newQuakePosition = _moveDirection * _quakeValue * (float)Math.Cos((double)(3.1415927f * _radian / 180f));

				for (int i = 0; i < _list_backup.Count; i++)
				{
					Vector3 newPostion = _basePositon[i] + newQuakePosition * _vertexWeight[i] * _nowQuakeTime;
					// On the frame the timer runs out, every vertex snaps back to its base
					// position.
					if (_nowQuakeTime <= 0f)
					{
						newPostion = _basePositon[i];
					}
					UIVertex simpleVert = UIVertex.simpleVert;
					simpleVert.position = newPostion;
					simpleVert.uv0 = _list_backup[i].uv0;
					simpleVert.color = color;
					_list_backup[i] = simpleVert;
				}
				SetVerticesDirty();
			}

			// With a uTweenColor attached, the current color is copied into every vertex and the
			// mesh is rebuilt each frame.
			if (GetComponent<uTweenColor>() != null)
			{
				ColorCheckUpdate();
			}
		}
	}
}
