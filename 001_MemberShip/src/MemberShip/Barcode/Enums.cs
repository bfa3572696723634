namespace MemberShip.Barcode
{
}
