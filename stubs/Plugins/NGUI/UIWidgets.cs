// Stand-in for NGUI (UI plug-in): rectangles, widgets, labels, sprites and textures. Widgets hold
// size, colour, depth, pivot and anchors; labels measure their text from the font size (no font
// renderer): a character is fontSize / 2 wide plus spacingX, a line is fontSize high.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>One side's anchor: the target's edge at `relative` (0 = left/bottom, 1 = right/top) plus `absolute` pixels.</summary>
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	/// <summary>Anchors all four sides to the target (null removes the anchors), keeping relative and absolute.</summary>
	public void SetAnchor(Transform t)
	{
		leftAnchor.target = t;
		rightAnchor.target = t;
		bottomAnchor.target = t;
		topAnchor.target = t;
	}
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;
	/// <summary>Which side drives the other when the size changes; aspectRatio is width / height.</summary>
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;

	protected int mWidth = 100;
	protected int mHeight = 100;

	public int width {
		get { return mWidth; }
		set {
			if (keepAspectRatio == AspectRatioSource.BasedOnHeight) return;
			mWidth = Math.Max(value, 2);
			if (keepAspectRatio == AspectRatioSource.BasedOnWidth && aspectRatio > 0f)
				mHeight = Math.Max(Mathf.RoundToInt(mWidth / aspectRatio), 2);
			MarkAsChanged();
		}
	}

	public int height {
		get { return mHeight; }
		set {
			if (keepAspectRatio == AspectRatioSource.BasedOnWidth) return;
			mHeight = Math.Max(value, 2);
			if (keepAspectRatio == AspectRatioSource.BasedOnHeight)
				mWidth = Math.Max(Mathf.RoundToInt(mHeight * aspectRatio), 2);
			MarkAsChanged();
		}
	}

	/// <summary>Called after the size or content changes; labels re-measure their text here.</summary>
	public virtual void MarkAsChanged() { }

	/// <summary>Restores the native size; sprites have no atlas image here, so they keep their size.</summary>
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeHeight }

	string mText = "";
	int mFontSize = 16;
	Overflow mOverflow = Overflow.ShrinkContent;
	int mMaxLineCount;
	/// <summary>Extra pixels between characters.</summary>
	public int spacingX;

	public string text { get { return mText; } set { mText = value ?? ""; MarkAsChanged(); } }
	public int fontSize { get { return mFontSize; } set { mFontSize = Math.Max(value, 0); MarkAsChanged(); } }
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; MarkAsChanged(); } }
	/// <summary>0 means no limit.</summary>
	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = Math.Max(value, 0); MarkAsChanged(); } }

	/// <summary>
	/// Size of the printed text: lines wrap at the label width and are cut
	/// by maxLineCount, and by the label height when the content is clamped or shrunk.
	/// </summary>
	public Vector2 printedSize {
		get {
			if (mText.Length == 0) return Vector2.zero;
			float charWidth = mFontSize * 0.5f + spacingX;
			bool wrap = charWidth > 0f;
			int perLine = wrap ? Math.Max(1, (int)(mWidth / charWidth)) : int.MaxValue;
			int lines = 0, longest = 0;
			foreach (string line in mText.Split('\n')) {
				lines += wrap ? Math.Max(1, (line.Length + perLine - 1) / perLine) : 1;
				longest = Math.Max(longest, Math.Min(line.Length, perLine));
			}
			if (mMaxLineCount > 0) lines = Math.Min(lines, mMaxLineCount);
			if ((mOverflow == Overflow.ClampContent || mOverflow == Overflow.ShrinkContent) && mFontSize > 0)
				lines = Math.Min(lines, Math.Max(1, mHeight / mFontSize));
			return new Vector2(longest * charWidth, lines * mFontSize);
		}
	}

	/// <summary>ResizeHeight fits the height to the text.</summary>
	public override void MarkAsChanged()
	{
		if (mOverflow == Overflow.ResizeHeight) mHeight = Math.Max(Mathf.CeilToInt(printedSize.y), 2);
	}

	public void CalculateBounds() { MarkAsChanged(); }
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UI2DSprite : UIWidget
{
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
