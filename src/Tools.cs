/// <summary>
/// 不带命名空间使用的工具类，方法都在Ft.SelfCreated.Utils.Tools中
/// </summary>
public class Tools : Ft.SelfCreated.Utils.Tools
{
}
