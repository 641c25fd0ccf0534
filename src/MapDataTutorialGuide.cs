/*
 * Holds tutorial board cells as a list of highlighted positions and two control positions, where
 * -1 coordinates mark a control as unset. The Add and Del methods edit this state, and
 * GetJsonFormat turns it into "TH=...|TC=..." text.
 */
using System.Collections.Generic;
using System.Text;

public class MapDataTutorialGuide {
	public BoardPosition TutoControl1;
	public BoardPosition TutoControl2;
	public List<BoardPosition> TutoHighlight = new List<BoardPosition>();

	/// <summary>
	/// Both controls start unset, so GetJsonFormat leaves out the TC part until both are given.
	/// </summary>
	public MapDataTutorialGuide() {
		// 보드 위치 정보 초기화
		TutoHighlight.Clear();
		TutoControl1 = new BoardPosition(-1, -1);
		TutoControl2 = new BoardPosition(-1, -1);
	}

	// 1) 강조 표시
	public void AddHighlightInfo(int x, int y) {
		TutoHighlight.Add(new BoardPosition(x, y));
	}
	// 2) 컨트롤 가능 표시 1
	public void AddControl1Info(int x, int y) {
		TutoControl1.x	= x;
		TutoControl1.y	= y;
	}
	// 3) 컨트롤 가능 표시 2
	public void AddControl2Info(int x, int y) {
		TutoControl2.x = x;
		TutoControl2.y = y;
	}
	// 1) 강조 표시
	public void DelHighlightInfo(int x, int y) {
		// 마지막 데이터부터 확인하며 제거
		for (int i = TutoHighlight.Count - 1; i >= 0; i--) {
			if (TutoHighlight[i].x == x && TutoHighlight[i].y == y) {
				TutoHighlight.RemoveAt(i);
				break;
			}
		}
	}
	// 2) 컨트롤 가능 표시 1
	public void DelControl1Info() {
		TutoControl1.x = -1;
		TutoControl1.y = -1;
	}
	// 3) 컨트롤 가능 표시 2
	public void DelControl2Info() {
		TutoControl2.x = -1;
		TutoControl2.y = -1;
	}



	/// <summary>
	/// Highlights (1,2),(3,4) with controls (5,6),(7,8) give "TH=12.34|TC=56.78", with x and y
	/// written side by side.
	/// </summary>
	public string GetJsonFormat() {
		StringBuilder builder = new StringBuilder();
		builder.Append("TH");
		builder.Append("=");
		int cnt = 0;
		for (int i = 0; i < TutoHighlight.Count; i++) {
			if (cnt > 0) {
				builder.Append(".");
			}
			builder.Append(TutoHighlight[i].x);
			builder.Append(TutoHighlight[i].y);
			cnt++;
		}

		// With no highlights the result is empty, even when both controls are set.
		if (cnt == 0) {
			return string.Empty;
		}

		if (TutoControl1.x != -1 && TutoControl1.y != -1 &&
			TutoControl2.x != -1 && TutoControl2.y != -1) {
			builder.Append("|");
			builder.Append("TC");
			builder.Append("=");
			builder.Append(TutoControl1.x);
			builder.Append(TutoControl1.y);
			builder.Append(".");
			builder.Append(TutoControl2.x);
			builder.Append(TutoControl2.y);
		}
		return builder.ToString();
	}

}
