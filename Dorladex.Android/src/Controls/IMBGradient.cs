/*
 * Disposable gradient that fills an ellipse, a path or a rectangle on a canvas within the given
 * bounds.
 */
using System;

namespace Dorladex.Controls {
  internal interface IMBGradient : IDisposable {
    void FillEllipse(MBCanvas canvas, MBRectangleF rect);
    
    void FillPath(MBCanvas canvas, MBRectangleF rect);
    
    void FillRect(MBCanvas canvas, MBRectangleF rect);
  }
}
