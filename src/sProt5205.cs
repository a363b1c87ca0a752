// Reply 5205: carries no data beyond its code.
public class sProt5205
{
}
