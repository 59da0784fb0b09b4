/*
 * Supplies per-player camera viewport rectangles for split-screen play with one to four players,
 * and reports changes in screen size. The layout table it uses depends on the multiple-monitors
 * setting and on the display count. In the editor, the display count can come from a simulated
 * monitor count instead. A static constructor hooks a per-frame poll that compares the current
 * screen size with the cached size. On any change it broadcasts an anchor refresh to the UI and
 * raises DisplayConfigurationChanged. CalculateGUIOffset separately derives how far the GUI plane
 * sits from the GUI camera.
 */
using System;
using UnityEngine;


public static class DisplayUtility{
  public static event Action DisplayConfigurationChanged;
  
  /// <summary>
  /// Indexed by player count minus one; each inner array holds one normalized Rect per player (x,
  /// y, width, height in 0..1 of the screen, origin bottom left), so with three players the first
  /// gets the top half and the other two split the bottom.
  /// </summary>
  static Rect[][] singleMonitorViewportRects = new Rect[][]{
    new Rect[]{
      new Rect(0,0,1,1), //full
    },
    new Rect[]{
      new Rect(0,0.5f,1,0.5f), //top half
      new Rect(0,0,1,0.5f), //bottom half
    },
    new Rect[]{
      new Rect(0,0.5f,1,0.5f), //top half
      new Rect(0,0,0.5f,0.5f), //bottom left
      new Rect(0.5f,0,0.5f,0.5f), //bottom right
    },
    new Rect[]{
      new Rect(0,0.5f,0.5f,0.5f), //top left
      new Rect(0.5f,0.5f,0.5f,0.5f), //top right
      new Rect(0,0,0.5f,0.5f), //bottom left
      new Rect(0.5f,0,0.5f,0.5f), //bottom right
    }
  };
  /// <summary>
  /// Used when two displays are present or simulated; with two players both get the full rect, and
  /// with four the layout repeats a top/bottom pair twice.
  /// </summary>
  static Rect[][] dualMonitorViewportRects = new Rect[][]{
    new Rect[]{
      new Rect(0,0,1,1), //full
    },
    new Rect[]{
      new Rect(0,0,1,1), //full
      new Rect(0,0,1,1), //full
    },
    new Rect[]{
      new Rect(0,0,1,1), //full
      new Rect(0,0.5f,1,0.5f), //top half
      new Rect(0,0,1,0.5f), //bottom half
    },
    new Rect[]{
      new Rect(0,0.5f,1,0.5f), //top half
      new Rect(0,0,1,0.5f), //bottom half
      new Rect(0,0.5f,1,0.5f), //top half
      new Rect(0,0,1,0.5f), //bottom half
    }
  };
  static Rect[][] threeMonitorViewportRects = new Rect[][]{
    new Rect[]{
      new Rect(0,0,1,1), //full
    },
    new Rect[]{
      new Rect(0,0,1,1), //full
      new Rect(0,0,1,1), //full
    },
    new Rect[]{
      new Rect(0,0,1,1), //full
      new Rect(0,0,1,1), //full
      new Rect(0,0,1,1), //full
    },
    new Rect[]{
      new Rect(0,0,1,1), //full
      new Rect(0,0,1,1), //full
      new Rect(0,0.5f,1,0.5f), //top half
      new Rect(0,0,1,0.5f), //bottom half
    }
  };

  /// <summary>
  /// Cached size from the last check, so the per-frame poll only reacts to real changes.
  /// </summary>
  static int lastScreenWidth;
  static int lastScreenHeight;


  /// <summary>
  /// Runs on first use of the class; the size is seeded before the first handler call, so the first
  /// poll sees no change and does not fire the handler a second time.
  /// </summary>
  static DisplayUtility(){
    MonoBehaviourProxy.onUpdate += ()=>{
      //check if screen resolution has been changed
      int screenWidth = Screen.width;
      int screenHeight = Screen.height;

      if(screenWidth != lastScreenWidth || screenHeight != lastScreenHeight){
        // The cache is updated before the handler runs, so listeners that read or alter the screen
        // size during the event do not cause a repeat for the same size.
        lastScreenWidth = screenWidth;
        lastScreenHeight = screenHeight;
        ScreenResizeHandler();
      }
    };

    lastScreenWidth = Screen.width;
    lastScreenHeight = Screen.height;
    ScreenResizeHandler();
  }

  static void ScreenResizeHandler(){
    //update the anchors of UI objects to maintain their aspect ratio
    UIRoot.Broadcast("RefreshAnchors");

    // With no subscribers the event is null, so it is only invoked when someone has subscribed.
    if(DisplayConfigurationChanged != null){
      DisplayConfigurationChanged();
    }
  }


  /// <summary>
  /// Returns the table's own inner array, so changing its elements alters what later callers get; a
  /// player count outside 1..4 falls through to a fresh array of all-zero Rects, and zero players
  /// gives an empty array.
  /// </summary>
  public static Rect[] GetPlayerViewportRectsForAllPlayers(int numPlayers){
    Rect[] viewportRects = new Rect[numPlayers];

    if(!SavedDataManager.Settings.multipleMonitors){
      switch(numPlayers){
        case 1: return singleMonitorViewportRects[0];
        case 2: return singleMonitorViewportRects[1];
        case 3: return singleMonitorViewportRects[2];
        case 4: return singleMonitorViewportRects[3];
      }
    }else{//multiple monitors mode
      bool isEditor = Application.isEditor;

      // && binds tighter than ||, so this reads as (a build with exactly one display) or (the
      // editor simulating one monitor).
      if(!isEditor && Display.displays.Length == 1 || isEditor && RROverseer.DEBUG_editor_MonitorsToSimulate == 1){
        switch(numPlayers){
          case 1: return singleMonitorViewportRects[0];
          case 2: return singleMonitorViewportRects[1];
          case 3: return singleMonitorViewportRects[2];
          case 4: return singleMonitorViewportRects[3];
        }
      }else if(Display.displays.Length == 2 || isEditor && RROverseer.DEBUG_editor_MonitorsToSimulate == 2){
        switch(numPlayers){
          case 1: return dualMonitorViewportRects[0];
          case 2: return dualMonitorViewportRects[1];
          case 3: return dualMonitorViewportRects[2];
          case 4: return dualMonitorViewportRects[3];
        }
      }else if(Display.displays.Length >= 3 || isEditor && RROverseer.DEBUG_editor_MonitorsToSimulate >= 3){
        switch(numPlayers){
          case 1: return threeMonitorViewportRects[0];
          case 2: return threeMonitorViewportRects[1];
          case 3: return threeMonitorViewportRects[2];
          case 4: return threeMonitorViewportRects[3];
        }
      }
    }

    return viewportRects;
  }


  //a GUIHelper
  public static Vector3 CalculateGUIOffset(){
    int referenceHeight = 1080;
    Vector3 GUIOffsetTransform = Vector3.zero;//start offsetting at "PixelPerfect" space

    float screenWidth = Screen.width;
    float screenHeight = Screen.height;
    float displayAspectRatio = screenWidth / screenHeight;

    float giveTakeForTheVisibleFrameOfTheGUI = 0.5f * referenceHeight;
    float fieldOfViewInRadians = Mathf.Deg2Rad * 0.5f * GUIManager.GUICamera.Camera.fieldOfView;

    // Distance at which a plane 1080 units tall exactly fills the camera's vertical view, half
    // height over tan of half the FOV; with a 60° FOV that is 540 / tan 30° ≈ 935.3, floored to
    // 935, and the next line shifts it to (-0.5, 0.5, 934).
    GUIOffsetTransform.z = Mathf.FloorToInt(giveTakeForTheVisibleFrameOfTheGUI / Mathf.Tan(fieldOfViewInRadians));
    GUIOffsetTransform += new Vector3(-0.5f, 0.5f, -1);

    return GUIOffsetTransform;
  }
}
