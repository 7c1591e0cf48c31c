/*
 * Shows a white rounded panel that holds pending content and an optional footer, and cross-fades
 * follow-up content or a completed panel into it. Callers add the pending and completed content
 * first, because layout does nothing until both exist. AddFollowUpContent and
 * RemoveFollowUpContent drive animFollowUp, and ShowCompletedContent drives animCompleted,
 * deferring itself while a follow-up animation runs. The animation builders write
 * animFollowUpProgress, which DrawBackground uses to blend the panel height between the current
 * and next background rectangles.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;

using Dorladex.Collections;

namespace Dorladex.Controls.Specialized
{
  internal class MBFollowUpOverlay : MBPageOverlay
  {
    //----------------------------------------------------------------------------

    static readonly float PanelHeight = MBMetrics.Scale(270);
    /// <summary>
    /// Horizontal inset of every panel child from the overlay edges: 50 on tablets, 25 on narrow
    /// devices, 30 otherwise, each scaled.
    /// </summary>
    static readonly float PanelMargin = DeviceInfo.IsTablet ? MBMetrics.Scale(50) : ( DeviceInfo.IsNarrow ? MBMetrics.Scale(25) : MBMetrics.Scale(30) );

    //.....

    MBFollowUpContent   contentPending;
    MBFollowUpContent   contentCompleted;

    /// <summary>
    /// The follow-up content currently on screen, which replaces the pending content and footer
    /// while set.
    /// </summary>
    MBFollowUpContent   contentFollowUp;
    /// <summary>
    /// Incoming follow-up content; it is set only between AddFollowUpContent and the end of its
    /// fade-in, then promoted to contentFollowUp.
    /// </summary>
    MBFollowUpContent   contentFollowUpNext;

    MBFollowUpOverlayFooter footer;

    MBAnimationInOut    animFollowUp;
    MBAnimationInOut    animCompleted;

    /// <summary>
    /// Set by the Custom animations in the builders and read by DrawBackground to interpolate the
    /// panel height.
    /// </summary>
    float               animFollowUpProgress;

    MBSound             soundCompleted;

    /// <summary>
    /// Set when completion is requested mid follow-up animation, so the completed panel is shown
    /// once the follow-up animation finishes.
    /// </summary>
    bool                animCompletedQueued;

    //--------------------------------------------------------------------------

    public MBFollowUpOverlay()
    {
      InitializeTheme();
    }

    /// <summary>
    /// JNI activation constructor; it runs InitializeTheme too, so the animation and sound fields
    /// are set on an instance built this way.
    /// </summary>
    public MBFollowUpOverlay( IntPtr ptr, Android.Runtime.JniHandleOwnership ownership )
      : base( ptr, ownership )
    {
      InitializeTheme();
    }

    /// <summary>
    /// Resets to the pending state before showing; contentCompleted must already be added, since it
    /// is dereferenced unconditionally. Any existing follow-up content is left untouched.
    /// </summary>
    public override void Show( bool animated, Action callback )
    {
      this.contentCompleted.Opacity = 0;
      this.contentCompleted.SetVisibility( false );
      this.contentPending.Opacity = 1;

      if ( this.footer != null )
      {
        this.footer.Opacity = 1;
      }

      base.Show( animated, callback );
    }

    //.....

    public void AddPendingContent( MBFollowUpContent content )
    {
      contentPending = content;
      AddSubview( contentPending );
      this.SetNeedsLayout();
      SetNeedsDisplay();
    }

    public void AddCompletedContent( MBFollowUpContent content )
    {
      contentCompleted = content;
      // Starts hidden; ShowCompletedContent makes it visible only when it animates in.
      contentCompleted.SetVisibility( false );
      AddSubview( contentCompleted );
      this.SetNeedsLayout();
      SetNeedsDisplay();
    }

    public void AddFooter( MBFollowUpOverlayFooter footer )
    {
      this.footer = footer;
      AddSubview( this.footer );
      this.SetNeedsLayout();
      SetNeedsDisplay();
    }

    //.....

    public void AddFollowUpContent( MBFollowUpContent content )
    {
      // Added as a subview before animating so that AnimateFollowUpIn can measure and frame it.
      contentFollowUpNext = content;
      AddSubview( contentFollowUpNext );

      // The callback runs after the fade finishes: it disposes the replaced follow-up, promotes
      // the incoming one, then runs any completion that was deferred meanwhile.
      animFollowUp.AnimateIn( () =>
      {
        if ( contentFollowUp != null )
        {
          contentFollowUp.RemoveFromSuperviewAndDispose();
        }

        contentFollowUp = contentFollowUpNext;
        contentFollowUpNext = null;

        if ( animCompletedQueued )
        {
          animCompletedQueued = false;
          ShowCompletedContent();
        }
      } );
    }

    /// <summary>
    /// Does nothing when no follow-up is shown; AnimateFollowUpOut relies on this check because it
    /// dereferences contentFollowUp.
    /// </summary>
    public void RemoveFollowUpContent()
    {
      if ( contentFollowUp != null )
      {
        animFollowUp.AnimateOut( () =>
        {
          contentFollowUp.RemoveFromSuperviewAndDispose();
          contentFollowUp = null;

          if ( animCompletedQueued )
          {
            animCompletedQueued = false;
            ShowCompletedContent();
          }
        } );
      }
    }

    public void ShowCompletedContent()
    {
      // A completion requested mid follow-up animation is only flagged; the follow-up callbacks
      // replay it once they finish.
      if ( animFollowUp.IsAnimating )
      {
        animCompletedQueued = true;
      }
      else
      {
        soundCompleted.Play();

        MBRectangleF frame = GetRelativeFrame();
        MBSizeF size = frame.Size;
        // Only the width loses the margins; the height stays the full overlay height used for
        // vertical centering.
        size.Width -= PanelMargin * 2;

        contentCompleted.Opacity = 0;
        contentCompleted.SetVisibility( true );

        MBSizeF completedContentSize = contentCompleted.Measure( size );

        contentCompleted.SetFrame( new MBRectangleF( PanelMargin, size.Height.Center( completedContentSize.Height ),
          size.Width, completedContentSize.Height ) );

        // Once the completed panel has faded in, any follow-up content it covered is disposed.
        animCompleted.AnimateIn( () =>
        {
          if ( contentFollowUp != null )
          {
            contentFollowUp.RemoveFromSuperviewAndDispose();
            contentFollowUp = null;
          }        
        } );
      }
    }

    //----------------------------------------------------------------------------

    protected override MBSizeF OnMeasure( MBSizeF size )
    {
      return size;
    }

    protected override void OnLayout( bool changed )
    {
      // Layout waits until both pending and completed content exist, because both are measured
      // unconditionally below.
      if ( contentPending == null || contentCompleted == null )
      {
        return;
      }

      // Skipped while animating so frames set by the animation builders, such as the incoming
      // follow-up frame, are not overwritten mid-fade.
      if ( animCompleted.IsAnimating || animFollowUp.IsAnimating )
      {
        return;
      }

      MBRectangleF frame = GetRelativeFrame();

      frame.Width -= PanelMargin * 2;

      MBSizeF size = frame.Size;

      MBSizeF footerSize = MBSizeF.Empty;

      if ( footer != null )
      {
        footerSize = footer.Measure( size );
      }

      MBSizeF pendingContentSize = contentPending.Measure( size );

      // Centered as if 1.5 footer heights were stacked beneath it, which leaves room for the
      // footer at the panel bottom.
      contentPending.SetFrame( new MBRectangleF( PanelMargin, size.Height.Center( pendingContentSize.Height + ( footerSize.Height * 1.5f ) ),
        size.Width, pendingContentSize.Height ) );

      MBSizeF completedContentSize = contentCompleted.Measure( size );

      contentCompleted.SetFrame( new MBRectangleF( PanelMargin, size.Height.Center( completedContentSize.Height ),
        size.Width, completedContentSize.Height ) );

      if ( contentFollowUp != null )
      {
        MBSizeF followUpContentSize = contentFollowUp.Measure( size );

        contentFollowUp.SetFrame( new MBRectangleF( PanelMargin, size.Height.Center( followUpContentSize.Height ),
          size.Width, followUpContentSize.Height ) );
      }

      if ( footer != null )
      {
        // The footer sits at the panel bottom: panel top plus PanelHeight minus 1.5 footer
        // heights. With a 40-high footer, its top is 60 above the panel bottom.
        float y = size.Height.Center( PanelHeight );
        y += PanelHeight;
        y -= footerSize.Height * 1.5f;

        footer.SetFrame( new MBRectangleF( PanelMargin, y, size.Width, footerSize.Height ) );
      }
    }

    protected override void OnDraw( MBCanvas canvas )
    {
      base.OnDraw( canvas );

      MBRectangleF frame = GetRelativeFrame();

      DrawBackground( frame, canvas );
    }

    /// <summary>
    /// At rest the background is the current follow-up frame or the default panel. During either
    /// animation it moves from the current to the next height: 270 to 350 at progress 0.5 draws
    /// 310, re-centered vertically.
    /// </summary>
    protected virtual void DrawBackground( MBRectangleF rect, MBCanvas canvas )
    {
      MBRectangleF backgroundRect = GetBackgroundRect();
      MBRectangleF originalBackgroundRect = backgroundRect;

      if ( animCompleted.IsAnimating || animFollowUp.IsAnimating )
      {
        backgroundRect = GetBackgroundRect( true );
        float sizeDiff = backgroundRect.Height - originalBackgroundRect.Height;

        if ( sizeDiff != 0 )
        {
          backgroundRect.Height = originalBackgroundRect.Height + ( sizeDiff * animFollowUpProgress );
          backgroundRect.Y = rect.Height.Center( backgroundRect.Height );
        }
      }

      // Radius 10 on all four corners, filled white.
      Path backgroundPath = canvas.CreateRoundedPath( backgroundRect, 10, MBCorners.All, true );

      canvas.SetFillColor( Colors.White );
      canvas.AddPath( backgroundPath );
      canvas.FillPath();
    }

    //--------------------------------------------------------------------------

    IMBExecutable AnimateFollowUpIn()
    {
      TimeSpan duration = TimeSpan.FromSeconds( 0.25 );

      MBAnimationSet set = new MBAnimationSet();

      // Fades out whatever is on screen: an existing follow-up, or else the pending content plus
      // the footer.
      if ( contentFollowUp != null )
      {
        set.Add( MBAnimation.FadeOutView( contentFollowUp, duration ) );
      }
      else
      {
        set.Add( MBAnimation.FadeOutView( contentPending, duration ) );

        if ( footer != null )
        {
          set.Add( MBAnimation.FadeOutView( footer, duration ) );
        }
      }

      MBRectangleF ourFrame = GetRelativeFrame();
      ourFrame.Width -= PanelMargin * 2;

      MBRectangleF currentBackground = GetBackgroundRect();
      MBSizeF followUpContentSize = contentFollowUpNext.Measure( ourFrame.Size );

      // The height tween is added only when the incoming content's height differs from the current
      // background height.
      if ( followUpContentSize.Height != currentBackground.Height )
      {
        set.Add( MBAnimation.Custom( this, progress =>
        {
          animFollowUpProgress = progress;
          SetNeedsDisplay();
        }, duration ) );
      }

      contentFollowUpNext.Opacity = 0;
      // The incoming content is framed with the current background width and made transparent
      // before it fades in.
      contentFollowUpNext.SetFrame( new MBRectangleF( PanelMargin, ourFrame.Height.Center( followUpContentSize.Height ),
        currentBackground.Width, followUpContentSize.Height ) );

      MBAnimation followUpAnimation = MBAnimation.FadeInView( contentFollowUpNext, duration );
      // A 0.125 s delay starts the fade-in halfway through the 0.25 s fade-out, so the two
      // contents overlap only briefly.
      followUpAnimation.Delay = TimeSpan.FromSeconds( 0.125 );

      set.Add( followUpAnimation );

      return set;
    }

    IMBExecutable AnimateFollowUpOut()
    {
      TimeSpan duration = TimeSpan.FromSeconds( 0.25 );

      MBAnimationSet set = new MBAnimationSet();

      set.Add( MBAnimation.FadeOutView( contentFollowUp, duration ) );
      // Returns to the pending state by fading the pending content and footer back in.
      set.Add( MBAnimation.FadeInView( contentPending, duration ) );

      if ( footer != null )
      {
        set.Add( MBAnimation.FadeInView( footer, duration ) );
      }

      MBRectangleF currentBackground = GetBackgroundRect();

      // The background is tweened back to the default PanelHeight only when it currently differs
      // from it.
      if ( currentBackground.Height != PanelHeight )
      {
        set.Add( MBAnimation.Custom( this, progress =>
        {
          animFollowUpProgress = progress;
          SetNeedsDisplay();
        }, duration ) );
      }

      return set;
    }

    IMBExecutable AnimateCompletedIn()
    {
      TimeSpan duration = TimeSpan.FromSeconds( 0.25 );

      MBAnimationSet set = new MBAnimationSet();

      // Fades out the same content AnimateFollowUpIn would, since completion can arrive with or
      // without a follow-up shown.
      if ( contentFollowUp != null )
      {
        set.Add( MBAnimation.FadeOutView( contentFollowUp, duration ) );
      }
      else
      {
        set.Add( MBAnimation.FadeOutView( contentPending, duration ) );

        if ( footer != null )
        {
          set.Add( MBAnimation.FadeOutView( footer, duration ) );
        }
      }

      MBRectangleF rect = GetBackgroundRect();

      if ( rect.Height != PanelHeight )
      {
        set.Add( MBAnimation.Custom( this, progress =>
        {
          animFollowUpProgress = progress;
          SetNeedsDisplay();
        }, duration ) );
      }

      // The completed panel fades in with no delay, overlapping the fade-out.
      set.Add( MBAnimation.FadeInView( contentCompleted, duration ) );

      return set;
    }

    IMBExecutable AnimateCompletedOut()
    {
      throw new NotSupportedException();
    }

    //--------------------------------------------------------------------------

    MBRectangleF GetBackgroundRect( bool next = false )
    {
      // With next set, the incoming follow-up frame is returned only while the completed panel is
      // hidden. A visible completed panel therefore makes the target the default PanelHeight
      // panel.
      if ( next )
      {
        if ( !contentCompleted.GetVisibility() && contentFollowUpNext != null )
        {
          return contentFollowUpNext.GetFrame();
        }
      }
      else
      {
        if ( contentFollowUp != null )
        {
          return contentFollowUp.GetFrame();
        }
      }

      MBRectangleF frame = GetRelativeFrame();
      // Default panel: PanelHeight tall, inset by PanelMargin on both sides, centered vertically
      // within the overlay.
      return new MBRectangleF( PanelMargin, frame.Height.Center( PanelHeight ), frame.Width - ( PanelMargin * 2 ), PanelHeight );
    }

    //--------------------------------------------------------------------------

    void InitializeTheme()
    {
      // Drawing is enabled so OnDraw paints the rounded background.
      SetDrawingEnabled( true );

      // Binds the In and Out builders that each MBAnimationInOut invokes when AnimateIn or
      // AnimateOut is called.
      animFollowUp = new MBAnimationInOut( AnimateFollowUpIn, AnimateFollowUpOut );
      animCompleted = new MBAnimationInOut( AnimateCompletedIn, AnimateCompletedOut );

      soundCompleted = Sounds.BillPayCompleted;
    }
  }

  //----------------------------------------------------------------------------
}
