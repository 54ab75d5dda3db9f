/*
 * Renders UI text with inline images. Sprite tags in the text are parsed into SpriteInfo entries,
 * and each tag is swapped for a rich-text quad placeholder whose mesh position tells where a child
 * Image should sit. UpdateQuadImage runs the parse through CheckTextImage and GetOutputText, and
 * records one vertex index per quad. OnPopulateMesh turns those indices into positions and
 * rotations, flattens the placeholder quads, then reparses. UpdateSprite and Update apply sprites,
 * sizes and transforms to the pooled Image children, where the i-th image, tag and vertex index
 * belong together.
 */
using System.Text;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.Linq;

public class TextImg : Text
{
    
    /// <summary>
    /// Shared by every instance; GetOutputText resets its length before each use.
    /// </summary>
    private static readonly StringBuilder s_TextBuilder = new StringBuilder();
    /// <summary>
    /// Matches the placeholder written by GetOutputText, so UpdateQuadImage can find where each
    /// image lands in the output text.
    /// </summary>
    private static readonly Regex s_Regex = new Regex (@"<quad name=(.+?) size=(\d*\.?\d+%?) width=(\d*\.?\d+%?) />", RegexOptions.Singleline);
    
    /// <summary>
    /// Tag form used when useAtlas is false. The sprite name comes first, then up to five optional
    /// attributes (width, height, x, y, rotationZ) in any order, each in its own group, e.g.
    /// &lt;sprite=star width=24 y=-4&gt;.
    /// </summary>
    private static readonly Regex s_RegexImg = new Regex (@"<sprite=(.+?) *(width=\d*|height=\d*|x=[+-]?\d*|y=[+-]?\d*|rotationZ=[+-]?\d*)? *(width=\d*|height=\d*|x=[+-]?\d*|y=[+-]?\d*|rotationZ=[+-]?\d*)? *(width=\d*|height=\d*|x=[+-]?\d*|y=[+-]?\d*|rotationZ=[+-]?\d*)? *(width=\d*|height=\d*|x=[+-]?\d*|y=[+-]?\d*|rotationZ=[+-]?\d*)? *(width=\d*|height=\d*|x=[+-]?\d*|y=[+-]?\d*|rotationZ=[+-]?\d*)?>", RegexOptions.Singleline);

	/// <summary>
	/// Tag form used when useAtlas is true. Group 1 is the atlas and group 2 the sprite, so
	/// SetHISpriteInfo starts reading attributes one group later.
	/// </summary>
	private static readonly Regex s_RegexImgAtlas = new Regex (@"<atlas=(.+?) sprite=(.+?) *(width=\d*|height=\d*|x=[+-]?\d*|y=[+-]?\d*|rotationZ=[+-]?\d*)? *(width=\d*|height=\d*|x=[+-]?\d*|y=[+-]?\d*|rotationZ=[+-]?\d*)? *(width=\d*|height=\d*|x=[+-]?\d*|y=[+-]?\d*|rotationZ=[+-]?\d*)? *(width=\d*|height=\d*|x=[+-]?\d*|y=[+-]?\d*|rotationZ=[+-]?\d*)? *(width=\d*|height=\d*|x=[+-]?\d*|y=[+-]?\d*|rotationZ=[+-]?\d*)?>", RegexOptions.Singleline);
    
    /// <summary>
    /// Text with every tag replaced by its quad placeholder; m_OutputText holds the same string,
    /// and the mesh is built from it.
    /// </summary>
    private string fixedString;
    private string m_OutputText;
    
    /// <summary>
    /// Text with every tag removed, used to measure the text alone for preferred size.
    /// </summary>
    private string realText;

    /// <summary>
    /// Sums of the widths and heights of all parsed images, recomputed by UpdateQuadImage.
    /// </summary>
    private float fImageWidth;
    private float fImageHeight;

    public bool useAtlas = true;

    private readonly Color colorWhite = Color.white;
    private readonly Color colorClear = Color.clear;
    
	/// <summary>
	/// Child Image components; entry i shows ltImageInfo[i], whose quad ends at vertex
	/// ltImageVertexIndex[i].
	/// </summary>
	private readonly List<Image> ltImagePool = new List<Image>();
    private readonly List<SpriteInfo> ltImageInfo = new List<SpriteInfo>();
    private readonly List<int> ltImageVertexIndex = new List<int>();
    
    private class SpriteInfo
    {
		public string originValue;
		public string atlas;
		public string sprite;
        public Vector2 size = Vector2.zero;
        public Vector2 offset = Vector2.zero;
        public Vector3 rotation = Vector3.zero;
    }

    /// <summary>
    /// Anchored positions and rotations computed in OnPopulateMesh, one per quad found in the mesh.
    /// UpdateSprite applies them only when their count equals the number of parsed tags.
    /// </summary>
    private List<Vector2> positions = new List<Vector2>();
    private List<Vector3> rotations = new List<Vector3>();

	/// <summary>
	/// Set at each mesh rebuild so that Update reapplies the image transforms.
	/// </summary>
	private bool bUpdateTransform = true;

    public override float preferredWidth
    {
        get
        {
            // Width of the tag-free text plus every image width side by side, plus one fontSize of
            // extra room.
            return this.TextWidth + this.fImageWidth + this.fontSize;
        }
    }

    public override float preferredHeight
    {
        get
        {
            // The taller of the text and the image heights summed as if stacked.
            return this.TextHeight <= this.fImageHeight ? this.fImageHeight : this.TextHeight;
        }
    }

    private float TextWidth
    {
        get
        {
            // Measures with the tags stripped out. When the strings differ, assigning through the
            // overridden text setter reruns UpdateQuadImage and hides the images, both on the swap
            // and on the restore.
            string _tempText = text;
            if (ltImageInfo.Count > 0)
            {
                text = realText;
            }
            float result = base.preferredWidth;
            text = _tempText;
            return result;
        }
    }

    private float TextHeight
    {
        get
        {
            string _tempText = this.text;
            if (this.ltImageInfo.Count > 0)
            {
                // This swap bypasses the override, but the restore below goes through it, so a
                // differing string is reparsed.
                base.text = this.realText;
            }
            float result = base.preferredHeight;
            text = _tempText;
            return result;
        }
    }

    public override string text
    {
        get
        {
            return base.text;
        }
        set
        {
            // An identical string returns early, leaving images and parsed data as they are.
            if (base.text.Equals(value))
                return;

            base.text = value;

            // Hides every pooled image; UpdateSprite turns an image white again once it is
            // configured.
            for (int i = 0; i < ltImagePool.Count; ++i)
            {
                ltImagePool[i].color = this.colorClear;
            }

            this.UpdateQuadImage();
        }
    }

	private bool UpdateTransform
	{
		set
		{
			bUpdateTransform = value;
		}
		get
		{
			// Besides the explicit flag, reports a pending update when any image's anchored
			// position or Euler angles differ from those recorded at the last mesh build.
			if (ltImagePool != null && ltImagePool.Count > 0)
			{
				if (positions.Count > 0 || rotations.Count > 0)
				{
					for(int i = 0;i < ltImagePool.Count && i < positions.Count && i < rotations.Count;++i)
					{
						if (ltImagePool[i].rectTransform.anchoredPosition != positions[i] || ltImagePool[i].rectTransform.localRotation.eulerAngles != rotations[i])
						{
							bUpdateTransform = true;
							break;
						}
					}
				}
			}

			return bUpdateTransform;
		}
	}

    protected override void Start()
    {
        base.Start();
		UpdateQuadImage();
    }

	private void Update()
	{
		if (UpdateTransform)
		{
            UpdateSprite();
			UpdateTransform = false;
		}
    }

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
		// Swaps in the placeholder text so the base class builds glyph quads for the quad tags,
		// then restores the real text.
		var _tempText = m_Text;
        m_Text = m_OutputText;
        base.OnPopulateMesh(toFill);
        m_Text = _tempText;

		positions.Clear ();
		rotations.Clear ();

        var vert = new UIVertex();

		if(ltImageInfo.Count > 0)
		{
			for (int i = 0; i < toFill.currentVertCount; ++i)
			{
				toFill.PopulateUIVertex(ref vert, i);
				// With images present, every vertex is raised by fontSize/8 using integer
				// division, e.g. fontSize 24 gives 3 units.
				vert.position = new Vector3(vert.position.x, vert.position.y + fontSize / 8, vert.position.z);
				toFill.SetUIVertex(vert, i);
			}
		}

        vert = new UIVertex();
		
		for (int i = 0; i < ltImageVertexIndex.Count; i++)
        {
            int index = ltImageVertexIndex[i];
			RectTransform rt = ltImagePool[i].rectTransform;
            SpriteInfo info = ltImageInfo[i];
            Vector2 size = rt.sizeDelta;
			if (index < toFill.currentVertCount)
			{
				toFill.PopulateUIVertex(ref vert, index);

				// Image centre comes from the quad's last vertex: half the image width right and a
				// third of its height up, plus the tag's offset. Example: vertex (100, 20), size
				// 32x32, offset (0, -4) gives (116, 26.67).
				positions.Add(new Vector2(vert.position.x + size.x / 2, vert.position.y + size.y / 3) + info.offset);
				rotations.Add(new Vector3(info.rotation.x, info.rotation.y,info.rotation.z));

				// Collapses the placeholder quad. Vertices index, index-1 and index-2 take the
				// position of its first vertex, index-3, so the quad has no area.
				toFill.PopulateUIVertex(ref vert, index - 3);
				var pos = vert.position;

				for (int r = index, n = index - 3; r > n; r--)
				{
					toFill.PopulateUIVertex(ref vert, index);
					vert.position = pos;
					toFill.SetUIVertex(vert, r);
				}
			}
        }

        if(ltImageVertexIndex.Count > 0)
            ltImageVertexIndex.Clear();

		// Marks transforms dirty and reparses. This refills ltImageVertexIndex and, through
		// UpdateSprite, places each image at the positions just computed.
		UpdateTransform = true;
		UpdateQuadImage ();
    }

    void UpdateQuadImage(bool bPopulateMesh = false)
    {
		CheckTextImage (bPopulateMesh);

        m_OutputText = GetOutputText();

        this.ltImageVertexIndex.Clear();

        foreach (Match match in s_Regex.Matches(m_OutputText))
        {
            var index = match.Index;
            // Counts four vertices per output-text character and takes the quad's last corner,
            // e.g. a quad tag at character 10 ends at vertex 43.
            var endIndex = index * 4 + 3;
			this.ltImageVertexIndex.Add(endIndex);
            // UpdateSprite configures the image for the newest index (Count - 1), so calling it
            // after each add sets up images in tag order.
            this.UpdateSprite(bPopulateMesh);
        }

        this.fImageWidth = 0.0f;
        for (int i = 0; i < this.ltImageInfo.Count; i++)
        {
            this.fImageWidth = this.fImageWidth + this.ltImageInfo[i].size.x;
        }

        this.fImageHeight = 0.0f;
        for (int i = 0; i < this.ltImageInfo.Count; i++)
        {
            this.fImageHeight = this.fImageHeight + this.ltImageInfo[i].size.y;
        }
    }

    Image CreateImage ()
    {
        // Created from default UI resources, then parented under the text with identity local
        // transform so it shares the text's coordinate space.
        GameObject _imageObject = DefaultControls.CreateImage(new DefaultControls.Resources());
		_imageObject.layer = this.gameObject.layer;

        var rt = _imageObject.transform as RectTransform;
        if (rt)
        {
            rt.SetParent(this.rectTransform);
            rt.localPosition = Vector3.zero;
            rt.localRotation = Quaternion.identity;
            rt.localScale = Vector3.one;
        }

        Image img = _imageObject.GetComponent<Image>();
        if (null == img)
        {
            img = _imageObject.AddComponent<Image>();
        }

        return img;
    }

    void UpdateSprite(bool bPopulateMesh = false)
	{
		// Nothing happens unless there are tags and quads, and at least one pooled image per tag.
		if (ltImagePool == null || ltImageInfo == null || ltImageVertexIndex == null ||
		    ltImagePool.Count == 0 || ltImageInfo.Count == 0 || ltImageVertexIndex.Count == 0 ||
			ltImageInfo.Count > ltImagePool.Count)
		{
            return;
		}

		Image img;
		SpriteInfo info;

		for (int i = 0;i < ltImageInfo.Count;++i)
		{
			img = ltImagePool[i];
			info = ltImageInfo[i];
			// A sprite is loaded only while the image has none or a differently named one, and never during a mesh build.
			if((null == img.sprite || img.sprite.name != info.sprite) && !string.IsNullOrEmpty(info.sprite) && !bPopulateMesh)
			{
				Sprite _sprite = null;
				if(useAtlas)
					_sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas (info.atlas, info.sprite);
				else
					_sprite = Resources.Load<Sprite> (info.sprite);
				if(null != _sprite)
				{
					img.sprite = _sprite;
				}
			}
		}

		// Only the image for the newest vertex index is sized, shown and placed; the loop above
		// loaded sprites for all of them.
		img = ltImagePool [ltImageVertexIndex.Count - 1];
		info = ltImageInfo [ltImageVertexIndex.Count - 1];

		img.rectTransform.sizeDelta = info.size;
		img.color = this.colorWhite;

		// Positions and rotations are applied only once the mesh has produced one for every tag.
		if (positions.Count == ltImageInfo.Count && !bPopulateMesh)
		{
			img.rectTransform.anchoredPosition = positions[ltImageVertexIndex.Count - 1];
		}

		if (rotations.Count == ltImageInfo.Count && !bPopulateMesh)
		{
			img.transform.localRotation = Quaternion.identity;
			img.transform.Rotate(rotations[ltImageVertexIndex.Count - 1]);
		}

		// Reading UpdateTransform reruns the drift check before the flag is cleared.
		if (this.UpdateTransform) {
			this.UpdateTransform = false;
		}
    }

    void CheckTextImage(bool bPopulateMesh = false)
    {
        this.ltImageInfo.Clear();
		SpriteInfo info;		
		// Which tag form is recognised depends on useAtlas; tags of the other form stay in the
		// text as written.
		MatchCollection matches = useAtlas ? s_RegexImgAtlas.Matches(text) : s_RegexImg.Matches(text);

		foreach (Match match in matches)
		{
			//<sprite=clanImage.png x=-20>
            this.SetHISpriteInfo(match, out info);
            this.ltImageInfo.Add(info);
        }

        // The pool is rebuilt from the Image children each time. Images created earlier are
        // reused, and only the shortfall is created.
        this.ltImagePool.Clear();
        this.GetComponentsInChildren<Image>(this.ltImagePool);
        if (this.ltImageInfo.Count > this.ltImagePool.Count)
        {
            int _missing = this.ltImageInfo.Count - this.ltImagePool.Count;
            for (int i = 0; i < _missing; i++)
            {
                this.ltImagePool.Add(this.CreateImage());
            }
        }
    }

    string GetOutputText()
    {
		s_TextBuilder.Length = 0;

        int _index = 0;
		fixedString = text;
		realText = text;
		foreach (var info in ltImageInfo) {

			// String.Replace handles every occurrence, so repeated identical tags are all
			// converted by the first matching entry. The quad size is the image width, e.g. sprite
			// star with width=24 becomes " <quad name=star size=24 width=1 />".
			realText = realText.Replace (info.originValue, string.Empty);
			fixedString = fixedString.Replace (info.originValue, string.Format (" <quad name={0} size={1} width=1 />", info.sprite, info.size.x));
		}

		// _index is zero, so this copies all of fixedString.
		s_TextBuilder.Append(fixedString.Substring(_index, fixedString.Length - _index));
		return s_TextBuilder.ToString();
    }

	void SetHISpriteInfo(Match match, out SpriteInfo info)
    {
		// Group cursor; after the atlas (if any) and the sprite name, it points at the first
		// attribute group.
		int _idx = 1;

        info = new SpriteInfo();

		info.originValue = match.Value;

		if (useAtlas)
			info.atlas = string.Format ("{0}", match.Groups [_idx++].Value);
		info.sprite = string.Format ("{0}", match.Groups [_idx++].Value);
        info.offset = Vector2.zero;

		Sprite sprite = null;
		if (useAtlas)
			sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas (info.atlas, info.sprite);
		else sprite = Resources.Load<Sprite> (info.sprite);

        // Without a loadable sprite the entry keeps zero size, and its attributes are not read.
        if(null == sprite) return;

		if (null != sprite)
		{
			info.size = new Vector2(sprite.rect.width,sprite.rect.height);
		}

		// Each non-empty attribute group is read by its first letter, and width or height replaces
		// the sprite's native size. For x, y and rotationZ a minus sign is skipped before parsing
		// and then reapplied, e.g. y=-5 parses "5" and stores -5. Groups with nothing after '='
		// are ignored.
		for (int i = _idx; i < match.Groups.Count; ++i)
		{
			string value = match.Groups[i].Value;
			int _off = value.IndexOf ('=') + 1;
			if(string.IsNullOrEmpty(value) || !value.Contains("=") || value.Length == _off) continue;
			
			bool bMinus = value.Contains("-");
           
			switch(value[0])
			{
			case 'w':info.size = new Vector2(float.Parse(value.Substring (_off)),info.size.y);break;
			case 'h':info.size = new Vector2(info.size.x,float.Parse(value.Substring(_off)));break;
			case 'x':
				_off = bMinus ? _off + 1 : _off;
				if(value.Length > _off)
				{
					info.offset.x = float.Parse (value.Substring (_off));
					if(bMinus && info.offset.x > 0) info.offset.x *= -1;
				}
				break;
			case 'y':
				_off = bMinus ? _off + 1 : _off;
				if(value.Length > _off)
				{
					info.offset.y = float.Parse (value.Substring(_off));
					if(bMinus && info.offset.y > 0) info.offset.y *= -1;
				}
				break;
			case 'r':
				_off = bMinus ? _off + 1 : _off;
				if(value.Length > _off)
				{
					info.rotation.z = float.Parse (value.Substring (_off));
					if(bMinus && info.rotation.z > 0) info.rotation.z *= -1;
				}
				break;
			}
		}
	}
}
