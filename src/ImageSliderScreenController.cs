/*
 * Lays out a paged image slider so that each grid cell matches the screen. Enabling the object
 * only sets a flag, and the next LateUpdate runs ResizeChildren once and clears it. Each child
 * keeps its aspect ratio and is fitted either to the width or to the height of the scroll panel.
 */
using UnityEngine;

public class ImageSliderScreenController : STL250ScreenController
{
    public UIGrid grid;
    public UIPanel scrollView;

    bool doResize = false;

    void Start ()
    {
	       
    }
	// Update is called once per frame
	void Update ()
    {
	
	}

    void LateUpdate()
    {
        if(doResize)
        {
            ResizeChildren();

            doResize = false;
        }
    }

    void OnEnable()
    {
        doResize = true;
    }

    void AdjustUI()
    {
        
    }

    void ResizeChildren()
    {
        grid.cellWidth = Screen.width;
        grid.cellHeight = Screen.height;

        grid.enabled = true;

        for(int i = 0; i < grid.transform.childCount; i++)
        {
            UIWidget child = grid.transform.GetChild(i).GetComponent<UIWidget>();

            // Sprites are made pixel perfect first, so the aspect ratio below comes from their
            // native size.
            if(child is UI2DSprite || child is UISprite)
            {
                child.MakePixelPerfect();
            }

            // A portrait panel fits the width. For example, on a 640×1136 panel, a 1280×720 image
            // gets width 640 and, by its aspect ratio, height 360.
            bool fitWidth =  scrollView.width < scrollView.height ;

            child.aspectRatio = (float)child.width / child.height;
            child.keepAspectRatio = fitWidth ? UIWidget.AspectRatioSource.BasedOnWidth : UIWidget.AspectRatioSource.BasedOnHeight;
            
            if(fitWidth)
            {
                child.width = (int)scrollView.width;
            }
            else
            {
                child.height = (int)scrollView.height;
            }
        }

        grid.Reposition();
    }

    void OnPlayButtonClick()
    {
        AppController.Play();
    }
}
