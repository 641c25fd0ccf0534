/// <summary>The server-side event counters (m_json_app_event.php), by their names.</summary>
public enum NetRequestAppEventType
{
    Lovely_Friend_Request,
    Lovely_Friend_Accept,
    Lovely_Friend_Introduce_Pupup_Open,
    Valentine_Spin,
    Valentine_Spin_Popup_Open,
}
