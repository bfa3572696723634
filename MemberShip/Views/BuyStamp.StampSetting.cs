/*
 * Turns a sales event's purchase details into rows of five stamp slots and binds those rows to the
 * st_Stamp layout. StampSetting first trims the head's detail list to ItemUnit × CuponCnt entries,
 * then reads it from the last index down, so the last detail becomes stamp 1. Each pass of its
 * loop builds one DTO_SalesEvent_Stamp row. Rows alternate between filling slots 1→5 and 5→1, and
 * the horizontal and vertical connector flags follow that zigzag. Every ItemUnit-th stamp becomes
 * a coupon slot, styled from the detail's PurchaseKBN and the head's SalesEvent_Cupons. The
 * SalesEvent_Stamps field is rebuilt on each call and given to the layout as both items source and
 * binding context.
 */
using MemberShip.Data;
using MemberShip.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    public partial class BuyStamp : ContentPage
    {
        #region "Function"

        /// <summary>
        /// Builds the stamp rows for _SalesEvent_Head and binds them. It also shortens
        /// _SalesEvent_Head.SalesEvent_Details in place whenever it holds more entries than the
        /// card can show. Four counters run across all rows: nDetailIdx is the detail being read,
        /// nStampIDX is the 1-based stamp number shown, nOrderBy counts stamps since the last
        /// coupon slot, and nCuponCnt counts coupon slots so far. Example: 7 details with ItemUnit
        /// 5 and CuponCnt 2 give two rows. Row 1 holds stamps 1–5, with slot 5 a coupon. Row 2 is
        /// reversed and holds stamps 6 and 7 in slots 5 and 4.
        /// </summary>
        private void StampSetting(DTO_SalesEvent_Head _SalesEvent_Head)
        {
            // Height used when App.ScreenWidth is 10 or less; any larger width replaces it below.
            double rowHeight = 200;

            if(App.ScreenWidth > 10)
            {
                // Shares the width left after 90 units among the five slots of a row. For example,
                // a width of 390 gives (390 − 90) / 5 = 60.
                rowHeight = (App.ScreenWidth - 90) / 5;
            }

            // A fresh list on every call, so rows built for an earlier event never carry over. It
            // is bound to st_Stamp only once every row has been added.
            SalesEvent_Stamps = new List<DTO_SalesEvent_Stamp>();

            // Running 1-based stamp number. It is incremented before a slot is filled, so the
            // first filled slot shows "1", and it keeps counting across rows without resetting.
            int nStampIDX = 0;

            // Number of coupon slots reached so far. Its text form is also the key matched against
            // each coupon's OrderNum, so the first coupon slot looks for OrderNum "1", the second
            // for "2".
            int nCuponCnt = 0;

            // False means the current row fills slots 1 to 5; true means it fills 5 to 1. It flips
            // after every row, so consecutive stamps snake back and forth down the card.
            bool bReverse = false;

            // The card's capacity: ItemUnit stamps per coupon times the number of coupons.
            // ItemUnit 5 and CuponCnt 2 give 10 stamps.
            int nMaxStamp = Function_Util.ConvertInt(_SalesEvent_Head.ItemUnit) * Function_Util.ConvertInt(_SalesEvent_Head.CuponCnt);

            // Drops the excess from the front of the list and keeps only the last nMaxStamp
            // details. Because reading starts at the end, the dropped entries are those that would
            // have taken the highest stamp numbers. With 12 details and a capacity of 10, indices
            // 0 and 1 are removed. A capacity of 0 removes every detail and no rows are built.
            if (_SalesEvent_Head.SalesEvent_Details.Count > nMaxStamp)
            {
                _SalesEvent_Head.SalesEvent_Details.RemoveRange(0, _SalesEvent_Head.SalesEvent_Details.Count - nMaxStamp);
            }

            // Index of the last detail after trimming. Reading starts here, so this detail is
            // stamp 1 and index 0 is the last stamp drawn.
            int nAry = _SalesEvent_Head.SalesEvent_Details.Count - 1;

            // Counts stamps since the last coupon slot and is reset to 0 when it reaches ItemUnit.
            // This makes every ItemUnit-th stamp a coupon slot: stamps 5, 10, 15 when ItemUnit is
            // 5.
            int nOrderBy = 0;

            // One pass builds one row. Each slot after the first in a row decrements nDetailIdx itself,
            // and the loop's own nDetailIdx-- then steps past the last detail used. Because of this, no
            // detail is read twice or skipped. An empty detail list makes nAry -1, so no rows are
            // added.
            for (int nDetailIdx = nAry; nDetailIdx >= 0; nDetailIdx--)
            {
                // One row object per pass. Slots the details do not reach are left as the new
                // object sets them, with no stamp number, colours or flags assigned here.
                DTO_SalesEvent_Stamp SalesEvent_Stamp = new DTO_SalesEvent_Stamp();

                // Every row gets the same height computed above and the head's event number.
                SalesEvent_Stamp.RowHeight = rowHeight;

                SalesEvent_Stamp.EventNum = _SalesEvent_Head.EventNum;

                // Forward row: slot 1 is filled first and slot 5 last, and slot 5 is where the
                // vertical connector to the next row is decided.
                if (bReverse == false)
                {
                    // Always true inside the loop, because the for condition already requires nDetailIdx
                    // >= 0.
                    if (nDetailIdx >= 0)
                    {
                        // The stamp number and the coupon spacing counter both advance before the
                        // slot is styled, so the coupon test below already counts this stamp.
                        nStampIDX++;

                        nOrderBy++;

                        SalesEvent_Stamp.Stamp_IDX_1 = nStampIDX.ToString();

                        // Coupon slot test: true when this is the ItemUnit-th stamp since the
                        // previous coupon slot. With ItemUnit 5, nOrderBy reaches 5 at stamps 5,
                        // 10, and so on, and those become coupon slots 1, 2, and so on.
                        if (Function_Util.ConvertInt(_SalesEvent_Head.ItemUnit) == nOrderBy)
                        {
                            // Numbers this coupon slot before any lookup, so the coupon queries
                            // below use the new value.
                            nCuponCnt = nCuponCnt + 1;

                            // A coupon slot is lit only when its own detail's PurchaseKBN is
                            // exactly "Y". Any other value, null included, falls through to the
                            // coupon_off style.
                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                // Picks coupon_get when at least one coupon for this slot has
                                // CPON_ReceiveYN "Y". OrderNum is compared as text with
                                // nCuponCnt.ToString(), so "1" matches but a form such as "01"
                                // does not.
                                if (_SalesEvent_Head.SalesEvent_Cupons.Where(c => c.CPON_ReceiveYN == "Y" && c.OrderNum == nCuponCnt.ToString()).Count() > 0)
                                {
                                    // The image comes from an embedded resource found through
                                    // App's assembly. Stamp_Cupon_KBN_1 records which of the three
                                    // coupon states was chosen for this slot.
                                    SalesEvent_Stamp.Stamp_Image_1 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_get.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_1 = "#4F39D6";
                                    SalesEvent_Stamp.Stamp_BorderColor_1 = "#7581F0";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_1 = "coupon_get";
                                }
                                else
                                {
                                    // Purchased but not received: here the background and border
                                    // share one colour.
                                    SalesEvent_Stamp.Stamp_Image_1 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_on.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_1 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_BorderColor_1 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_1 = "coupon_on";

                                    // Takes the first coupon with this OrderNum, whatever its
                                    // received flag, so its number can be attached to the slot.
                                    DTO_SalesEvent_Cupon cupon = _SalesEvent_Head.SalesEvent_Cupons.Where(c => c.OrderNum == nCuponCnt.ToString()).FirstOrDefault();

                                    // With no coupon for this OrderNum, CPON_NO_1 stays unset
                                    // while the slot still shows the coupon_on image.
                                    if (cupon != null)
                                        SalesEvent_Stamp.CPON_NO_1 = cupon.CPON_NO;
                                }
                            }
                            else
                            {
                                // Unpurchased coupon slot: no coupon lookup is done and no CPON_NO
                                // is set.
                                SalesEvent_Stamp.Stamp_Image_1 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_off.png", typeof(App));
                                SalesEvent_Stamp.Stamp_BackColor_1 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_1 = "#7581F0";
                                SalesEvent_Stamp.Stamp_Cupon_KBN_1 = "coupon_off";
                            }

                            // Set for every coupon slot, whichever of the three states it is in.
                            SalesEvent_Stamp.Stamp_CuponOrderBy_1 = nCuponCnt.ToString();

                            // A coupon slot shows its image instead of the stamp-number text.
                            SalesEvent_Stamp.Stamp_TextVisible_1 = false;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_1 = true;

                            // Restarts the spacing count, so the next coupon slot comes ItemUnit
                            // stamps later, possibly in a later row.
                            nOrderBy = 0;
                        }
                        else
                        {
                            // Ordinary stamp slot: only text is shown, and its colours depend on
                            // whether its detail is purchased. No image is set.
                            SalesEvent_Stamp.Stamp_TextVisible_1 = true;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_1 = false;

                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                // Purchased stamp: text, background and border colours set
                                // together.
                                SalesEvent_Stamp.Stamp_TextColor_1 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BackColor_1 = "#7581F0";
                                SalesEvent_Stamp.Stamp_BorderColor_1 = "#7581F0";
                            }
                            else
                            {
                                // Unpurchased stamp: white background, with the same border colour
                                // purchased stamps use.
                                SalesEvent_Stamp.Stamp_TextColor_1 = "#BCBBBB";
                                SalesEvent_Stamp.Stamp_BackColor_1 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_1 = "#7581F0";
                            }
                        }

                        // True only when another detail follows, which is exactly when slot 2 of
                        // this row gets filled. A row ending on slot 1 shows no horizontal link
                        // from it.
                        if (nDetailIdx - 1 >= 0)
                        {
                            SalesEvent_Stamp.Stamp_Line_Horizontal_Visible_1 = true;
                        }
                        else
                        {
                            SalesEvent_Stamp.Stamp_Line_Horizontal_Visible_1 = false;
                        }
                    }

                    // This check, and the same check before each later slot, stops the row once
                    // the details run out. nDetailIdx is decremented only when the slot will really be
                    // filled.
                    if (nDetailIdx - 1 >= 0)
                    {
                        // Takes the next detail for slot 2. From here on nDetailIdx points at the
                        // detail drawn in this slot, and the loop's own decrement will step past
                        // it.
                        nDetailIdx--;

                        nStampIDX++;

                        nOrderBy++;

                        // The stamp number is one more than slot 1's, since both counters only
                        // move forward.
                        SalesEvent_Stamp.Stamp_IDX_2 = nStampIDX.ToString();

                        // Same coupon test as slot 1. nOrderBy carries over between slots and
                        // rows, so a coupon can land in any slot; with ItemUnit 2, slot 2 of row 1
                        // is coupon slot 1.
                        if (Function_Util.ConvertInt(_SalesEvent_Head.ItemUnit) == nOrderBy)
                        {
                            nCuponCnt = nCuponCnt + 1;

                            // Reads the detail this slot just took, not the one slot 1 used,
                            // because the index was decremented first.
                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                // Received-coupon lookup for slot 2, keyed by the coupon count
                                // just incremented.
                                if (_SalesEvent_Head.SalesEvent_Cupons.Where(c => c.CPON_ReceiveYN == "Y" && c.OrderNum == nCuponCnt.ToString()).Count() > 0)
                                {
                                    SalesEvent_Stamp.Stamp_Image_2 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_get.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_2 = "#4F39D6";
                                    SalesEvent_Stamp.Stamp_BorderColor_2 = "#7581F0";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_2 = "coupon_get";
                                }
                                else
                                {
                                    SalesEvent_Stamp.Stamp_Image_2 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_on.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_2 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_BorderColor_2 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_2 = "coupon_on";

                                    // First coupon with this OrderNum supplies CPON_NO_2, whatever
                                    // its received flag.
                                    DTO_SalesEvent_Cupon cupon = _SalesEvent_Head.SalesEvent_Cupons.Where(c => c.OrderNum == nCuponCnt.ToString()).FirstOrDefault();

                                    if (cupon != null)
                                        SalesEvent_Stamp.CPON_NO_2 = cupon.CPON_NO;
                                }
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_Image_2 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_off.png", typeof(App));
                                SalesEvent_Stamp.Stamp_BackColor_2 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_2 = "#7581F0";
                                SalesEvent_Stamp.Stamp_Cupon_KBN_2 = "coupon_off";
                            }

                            // Recorded for every coupon slot in slot 2, whatever its state.
                            SalesEvent_Stamp.Stamp_CuponOrderBy_2 = nCuponCnt.ToString();

                            SalesEvent_Stamp.Stamp_TextVisible_2 = false;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_2 = true;

                            // Restarts spacing, so the next coupon slot is ItemUnit stamps after
                            // this one.
                            nOrderBy = 0;
                        }
                        else
                        {
                            // Non-coupon slot 2 shows stamp text styled by its detail's
                            // PurchaseKBN.
                            SalesEvent_Stamp.Stamp_TextVisible_2 = true;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_2 = false;

                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                SalesEvent_Stamp.Stamp_TextColor_2 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BackColor_2 = "#7581F0";
                                SalesEvent_Stamp.Stamp_BorderColor_2 = "#7581F0";
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_TextColor_2 = "#BCBBBB";
                                SalesEvent_Stamp.Stamp_BackColor_2 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_2 = "#7581F0";
                            }
                        }

                        // Link from slot 2 to slot 3: true only when a detail remains for slot 3.
                        if (nDetailIdx - 1 >= 0)
                        {
                            SalesEvent_Stamp.Stamp_Line_Horizontal_Visible_2 = true;
                        }
                        else
                        {
                            SalesEvent_Stamp.Stamp_Line_Horizontal_Visible_2 = false;
                        }
                    }

                    // Slot 3 is filled only if a detail remains. Once this check fails, nDetailIdx
                    // does not change again in this pass, so slots 4 and 5 are skipped too.
                    if (nDetailIdx - 1 >= 0)
                    {
                        nDetailIdx--;

                        nStampIDX++;

                        nOrderBy++;

                        SalesEvent_Stamp.Stamp_IDX_3 = nStampIDX.ToString();

                        // With ItemUnit 3, this slot in row 1 holds stamp 3 and becomes coupon
                        // slot 1.
                        if (Function_Util.ConvertInt(_SalesEvent_Head.ItemUnit) == nOrderBy)
                        {
                            nCuponCnt = nCuponCnt + 1;

                            // Coupon state for slot 3 depends on this slot's own detail, not on
                            // earlier stamps.
                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                if (_SalesEvent_Head.SalesEvent_Cupons.Where(c => c.CPON_ReceiveYN == "Y" && c.OrderNum == nCuponCnt.ToString()).Count() > 0)
                                {
                                    SalesEvent_Stamp.Stamp_Image_3 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_get.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_3 = "#4F39D6";
                                    SalesEvent_Stamp.Stamp_BorderColor_3 = "#7581F0";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_3 = "coupon_get";
                                }
                                else
                                {
                                    SalesEvent_Stamp.Stamp_Image_3 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_on.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_3 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_BorderColor_3 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_3 = "coupon_on";

                                    // Provides CPON_NO_3 for a purchased but unreceived coupon
                                    // slot, when a coupon with this OrderNum exists.
                                    DTO_SalesEvent_Cupon cupon = _SalesEvent_Head.SalesEvent_Cupons.Where(c => c.OrderNum == nCuponCnt.ToString()).FirstOrDefault();

                                    if (cupon != null)
                                        SalesEvent_Stamp.CPON_NO_3 = cupon.CPON_NO;
                                }
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_Image_3 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_off.png", typeof(App));
                                SalesEvent_Stamp.Stamp_BackColor_3 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_3 = "#7581F0";
                                SalesEvent_Stamp.Stamp_Cupon_KBN_3 = "coupon_off";
                            }

                            // The coupon number shown on slot 3, set for every coupon state.
                            SalesEvent_Stamp.Stamp_CuponOrderBy_3 = nCuponCnt.ToString();

                            SalesEvent_Stamp.Stamp_TextVisible_3 = false;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_3 = true;

                            nOrderBy = 0;
                        }
                        else
                        {
                            // Ordinary slot 3: stamp text visible and coupon image hidden.
                            SalesEvent_Stamp.Stamp_TextVisible_3 = true;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_3 = false;

                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                SalesEvent_Stamp.Stamp_TextColor_3 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BackColor_3 = "#7581F0";
                                SalesEvent_Stamp.Stamp_BorderColor_3 = "#7581F0";
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_TextColor_3 = "#BCBBBB";
                                SalesEvent_Stamp.Stamp_BackColor_3 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_3 = "#7581F0";
                            }
                        }

                        // Link from slot 3 to slot 4, shown only if slot 4 will be filled.
                        if (nDetailIdx - 1 >= 0)
                        {
                            SalesEvent_Stamp.Stamp_Line_Horizontal_Visible_3 = true;
                        }
                        else
                        {
                            SalesEvent_Stamp.Stamp_Line_Horizontal_Visible_3 = false;
                        }
                    }

                    // Slot 4 follows the same pattern, taking the next detail only when one
                    // remains.
                    if (nDetailIdx - 1 >= 0)
                    {
                        nDetailIdx--;

                        nStampIDX++;

                        nOrderBy++;

                        SalesEvent_Stamp.Stamp_IDX_4 = nStampIDX.ToString();

                        // With ItemUnit 4, this slot in row 1 becomes coupon slot 1.
                        if (Function_Util.ConvertInt(_SalesEvent_Head.ItemUnit) == nOrderBy)
                        {
                            nCuponCnt = nCuponCnt + 1;

                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                if (_SalesEvent_Head.SalesEvent_Cupons.Where(c => c.CPON_ReceiveYN == "Y" && c.OrderNum == nCuponCnt.ToString()).Count() > 0)
                                {
                                    SalesEvent_Stamp.Stamp_Image_4 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_get.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_4 = "#4F39D6";
                                    SalesEvent_Stamp.Stamp_BorderColor_4 = "#7581F0";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_4 = "coupon_get";
                                }
                                else
                                {
                                    SalesEvent_Stamp.Stamp_Image_4 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_on.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_4 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_BorderColor_4 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_4 = "coupon_on";

                                    // First coupon matching this coupon number provides CPON_NO_4.
                                    DTO_SalesEvent_Cupon cupon = _SalesEvent_Head.SalesEvent_Cupons.Where(c => c.OrderNum == nCuponCnt.ToString()).FirstOrDefault();

                                    if (cupon != null)
                                        SalesEvent_Stamp.CPON_NO_4 = cupon.CPON_NO;
                                }
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_Image_4 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_off.png", typeof(App));
                                SalesEvent_Stamp.Stamp_BackColor_4 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_4 = "#7581F0";
                                SalesEvent_Stamp.Stamp_Cupon_KBN_4 = "coupon_off";
                            }

                            // Coupon number for slot 4, set for each coupon state.
                            SalesEvent_Stamp.Stamp_CuponOrderBy_4 = nCuponCnt.ToString();

                            SalesEvent_Stamp.Stamp_TextVisible_4 = false;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_4 = true;

                            nOrderBy = 0;
                        }
                        else
                        {
                            // Ordinary slot 4: text on, coupon image off.
                            SalesEvent_Stamp.Stamp_TextVisible_4 = true;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_4 = false;

                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                SalesEvent_Stamp.Stamp_TextColor_4 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BackColor_4 = "#7581F0";
                                SalesEvent_Stamp.Stamp_BorderColor_4 = "#7581F0";
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_TextColor_4 = "#BCBBBB";
                                SalesEvent_Stamp.Stamp_BackColor_4 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_4 = "#7581F0";
                            }
                        }

                        // Link from slot 4 to slot 5, the last slot of a forward row.
                        if (nDetailIdx - 1 >= 0)
                        {
                            SalesEvent_Stamp.Stamp_Line_Horizontal_Visible_4 = true;
                        }
                        else
                        {
                            SalesEvent_Stamp.Stamp_Line_Horizontal_Visible_4 = false;
                        }
                    }

                    // Slot 5 closes a forward row. After it, the loop's own decrement moves to the
                    // first detail of the next row.
                    if (nDetailIdx - 1 >= 0)
                    {
                        nDetailIdx--;

                        nStampIDX++;

                        nOrderBy++;

                        SalesEvent_Stamp.Stamp_IDX_5 = nStampIDX.ToString();

                        // With ItemUnit 5, this slot in every forward row is a coupon slot,
                        // because each row adds exactly five stamps.
                        if (Function_Util.ConvertInt(_SalesEvent_Head.ItemUnit) == nOrderBy)
                        {
                            nCuponCnt = nCuponCnt + 1;

                            // Slot 5's coupon state comes from the detail in this slot alone.
                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                if (_SalesEvent_Head.SalesEvent_Cupons.Where(c => c.CPON_ReceiveYN == "Y" && c.OrderNum == nCuponCnt.ToString()).Count() > 0)
                                {
                                    SalesEvent_Stamp.Stamp_Image_5 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_get.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_5 = "#4F39D6";
                                    SalesEvent_Stamp.Stamp_BorderColor_5 = "#7581F0";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_5 = "coupon_get";
                                }
                                else
                                {
                                    SalesEvent_Stamp.Stamp_Image_5 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_on.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_5 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_BorderColor_5 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_5 = "coupon_on";

                                    // CPON_NO_5 comes from the first coupon with this coupon
                                    // number.
                                    DTO_SalesEvent_Cupon cupon = _SalesEvent_Head.SalesEvent_Cupons.Where(c => c.OrderNum == nCuponCnt.ToString()).FirstOrDefault();

                                    if (cupon != null)
                                        SalesEvent_Stamp.CPON_NO_5 = cupon.CPON_NO;
                                }
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_Image_5 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_off.png", typeof(App));
                                SalesEvent_Stamp.Stamp_BackColor_5 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_5 = "#7581F0";
                                SalesEvent_Stamp.Stamp_Cupon_KBN_5 = "coupon_off";
                            }

                            // Coupon number for slot 5, set for every coupon state.
                            SalesEvent_Stamp.Stamp_CuponOrderBy_5 = nCuponCnt.ToString();

                            SalesEvent_Stamp.Stamp_TextVisible_5 = false;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_5 = true;

                            nOrderBy = 0;
                        }
                        else
                        {
                            // Ordinary slot 5: stamp text visible, coupon image hidden.
                            SalesEvent_Stamp.Stamp_TextVisible_5 = true;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_5 = false;

                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                SalesEvent_Stamp.Stamp_TextColor_5 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BackColor_5 = "#7581F0";
                                SalesEvent_Stamp.Stamp_BorderColor_5 = "#7581F0";
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_TextColor_5 = "#BCBBBB";
                                SalesEvent_Stamp.Stamp_BackColor_5 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_5 = "#7581F0";
                            }
                        }

                        // Slot 5 sets no horizontal flag. When a detail is left, the row ends on
                        // its right side, and the right-hand vertical flag is set to lead into the
                        // next row, which starts again at slot 5.
                        if (nDetailIdx - 1 >= 0)
                        {
                            if (bReverse == true)
                            {
                                SalesEvent_Stamp.Stamp_Line_Vertical_Left_Visible = true;
                                SalesEvent_Stamp.Stamp_Line_Vertical_Right_Visible = false;
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_Line_Vertical_Left_Visible = false;
                                SalesEvent_Stamp.Stamp_Line_Vertical_Right_Visible = true;
                            }
                        }
                        else
                        {
                            // No details left: the card ends here, so neither vertical flag is
                            // shown.
                            SalesEvent_Stamp.Stamp_Line_Vertical_Left_Visible = false;
                            SalesEvent_Stamp.Stamp_Line_Vertical_Right_Visible = false;
                        }
                    }

                    // Added after all five slots are tried, so a part-filled last row is still
                    // listed.
                    SalesEvent_Stamps.Add(SalesEvent_Stamp);
                }
                else
                {
                    // Reversed row: the first detail goes into slot 5, and later ones move left
                    // toward slot 1, continuing from where the previous row ended. Like the
                    // forward row's first guard, this check always holds inside the loop.
                    if (nDetailIdx >= 0)
                    {
                        nStampIDX++;

                        nOrderBy++;

                        // Continues numbering from the previous row. After a forward row of stamps
                        // 1–5, this slot shows stamp 6.
                        SalesEvent_Stamp.Stamp_IDX_5 = nStampIDX.ToString();

                        // Same coupon test. With ItemUnit 6, stamp 6 here becomes coupon slot 1.
                        if (Function_Util.ConvertInt(_SalesEvent_Head.ItemUnit) == nOrderBy)
                        {
                            nCuponCnt = nCuponCnt + 1;

                            // The coupon state depends on this slot's own detail being purchased.
                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                if (_SalesEvent_Head.SalesEvent_Cupons.Where(c => c.CPON_ReceiveYN == "Y" && c.OrderNum == nCuponCnt.ToString()).Count() > 0)
                                {
                                    SalesEvent_Stamp.Stamp_Image_5 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_get.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_5 = "#4F39D6";
                                    SalesEvent_Stamp.Stamp_BorderColor_5 = "#7581F0";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_5 = "coupon_get";
                                }
                                else
                                {
                                    SalesEvent_Stamp.Stamp_Image_5 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_on.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_5 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_BorderColor_5 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_5 = "coupon_on";

                                    // CPON_NO_5 comes from the first coupon with this coupon
                                    // number, whatever its received flag.
                                    DTO_SalesEvent_Cupon cupon = _SalesEvent_Head.SalesEvent_Cupons.Where(c => c.OrderNum == nCuponCnt.ToString()).FirstOrDefault();

                                    if (cupon != null)
                                        SalesEvent_Stamp.CPON_NO_5 = cupon.CPON_NO;
                                }
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_Image_5 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_off.png", typeof(App));
                                SalesEvent_Stamp.Stamp_BackColor_5 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_5 = "#7581F0";
                                SalesEvent_Stamp.Stamp_Cupon_KBN_5 = "coupon_off";
                            }

                            // The coupon number is set for each coupon state.
                            SalesEvent_Stamp.Stamp_CuponOrderBy_5 = nCuponCnt.ToString();

                            SalesEvent_Stamp.Stamp_TextVisible_5 = false;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_5 = true;

                            nOrderBy = 0;
                        }
                        else
                        {
                            // Ordinary slot: stamp text shown, coupon image hidden. Slot 5 of a
                            // reversed row sets no connector flag, because its link to slot 4 is
                            // recorded on slot 4.
                            SalesEvent_Stamp.Stamp_TextVisible_5 = true;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_5 = false;

                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                SalesEvent_Stamp.Stamp_TextColor_5 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BackColor_5 = "#7581F0";
                                SalesEvent_Stamp.Stamp_BorderColor_5 = "#7581F0";
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_TextColor_5 = "#BCBBBB";
                                SalesEvent_Stamp.Stamp_BackColor_5 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_5 = "#7581F0";
                            }
                        }
                    }

                    // Slot 4 is filled only if a detail remains after slot 5's. Once a check
                    // fails, all later slots in this row stay empty.
                    if (nDetailIdx - 1 >= 0)
                    {
                        nDetailIdx--;

                        nStampIDX++;

                        nOrderBy++;

                        // Numbers increase right to left here. If row 2 starts with stamp 6 in
                        // slot 5, slot 4 shows stamp 7.
                        SalesEvent_Stamp.Stamp_IDX_4 = nStampIDX.ToString();

                        // With ItemUnit 7, stamp 7 in this slot becomes coupon slot 1.
                        if (Function_Util.ConvertInt(_SalesEvent_Head.ItemUnit) == nOrderBy)
                        {
                            nCuponCnt = nCuponCnt + 1;

                            // Coupon state for slot 4 depends on this slot's own detail.
                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                if (_SalesEvent_Head.SalesEvent_Cupons.Where(c => c.CPON_ReceiveYN == "Y" && c.OrderNum == nCuponCnt.ToString()).Count() > 0)
                                {
                                    SalesEvent_Stamp.Stamp_Image_4 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_get.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_4 = "#4F39D6";
                                    SalesEvent_Stamp.Stamp_BorderColor_4 = "#7581F0";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_4 = "coupon_get";
                                }
                                else
                                {
                                    SalesEvent_Stamp.Stamp_Image_4 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_on.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_4 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_BorderColor_4 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_4 = "coupon_on";

                                    // Provides CPON_NO_4 for a purchased but unreceived coupon
                                    // slot.
                                    DTO_SalesEvent_Cupon cupon = _SalesEvent_Head.SalesEvent_Cupons.Where(c => c.OrderNum == nCuponCnt.ToString()).FirstOrDefault();

                                    if (cupon != null)
                                        SalesEvent_Stamp.CPON_NO_4 = cupon.CPON_NO;
                                }
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_Image_4 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_off.png", typeof(App));
                                SalesEvent_Stamp.Stamp_BackColor_4 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_4 = "#7581F0";
                                SalesEvent_Stamp.Stamp_Cupon_KBN_4 = "coupon_off";
                            }

                            // Coupon number recorded for each coupon state.
                            SalesEvent_Stamp.Stamp_CuponOrderBy_4 = nCuponCnt.ToString();

                            SalesEvent_Stamp.Stamp_TextVisible_4 = false;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_4 = true;

                            nOrderBy = 0;
                        }
                        else
                        {
                            // Ordinary slot 4: text shown, colours chosen by PurchaseKBN.
                            SalesEvent_Stamp.Stamp_TextVisible_4 = true;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_4 = false;

                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                SalesEvent_Stamp.Stamp_TextColor_4 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BackColor_4 = "#7581F0";
                                SalesEvent_Stamp.Stamp_BorderColor_4 = "#7581F0";
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_TextColor_4 = "#BCBBBB";
                                SalesEvent_Stamp.Stamp_BackColor_4 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_4 = "#7581F0";
                            }
                        }

                        // Set without a check: slot 5 is always filled before slot 4 in this row,
                        // so the link between them always exists.
                        SalesEvent_Stamp.Stamp_Line_Horizontal_Visible_4 = true;
                    }

                    // Slot 3 takes the next detail, if any remains.
                    if (nDetailIdx - 1 >= 0)
                    {
                        nDetailIdx--;

                        nStampIDX++;

                        nOrderBy++;

                        // The stamp number continues leftward: with row 2 starting at 6, slot 3 is
                        // stamp 8.
                        SalesEvent_Stamp.Stamp_IDX_3 = nStampIDX.ToString();

                        // With ItemUnit 8, stamp 8 in this slot becomes coupon slot 1.
                        if (Function_Util.ConvertInt(_SalesEvent_Head.ItemUnit) == nOrderBy)
                        {
                            nCuponCnt = nCuponCnt + 1;

                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                if (_SalesEvent_Head.SalesEvent_Cupons.Where(c => c.CPON_ReceiveYN == "Y" && c.OrderNum == nCuponCnt.ToString()).Count() > 0)
                                {
                                    SalesEvent_Stamp.Stamp_Image_3 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_get.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_3 = "#4F39D6";
                                    SalesEvent_Stamp.Stamp_BorderColor_3 = "#7581F0";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_3 = "coupon_get";
                                }
                                else
                                {
                                    SalesEvent_Stamp.Stamp_Image_3 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_on.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_3 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_BorderColor_3 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_3 = "coupon_on";

                                    // First coupon with this coupon number provides CPON_NO_3.
                                    DTO_SalesEvent_Cupon cupon = _SalesEvent_Head.SalesEvent_Cupons.Where(c => c.OrderNum == nCuponCnt.ToString()).FirstOrDefault();

                                    if (cupon != null)
                                        SalesEvent_Stamp.CPON_NO_3 = cupon.CPON_NO;
                                }
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_Image_3 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_off.png", typeof(App));
                                SalesEvent_Stamp.Stamp_BackColor_3 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_3 = "#7581F0";
                                SalesEvent_Stamp.Stamp_Cupon_KBN_3 = "coupon_off";
                            }

                            // Coupon number for slot 3, recorded for every state.
                            SalesEvent_Stamp.Stamp_CuponOrderBy_3 = nCuponCnt.ToString();

                            SalesEvent_Stamp.Stamp_TextVisible_3 = false;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_3 = true;

                            nOrderBy = 0;
                        }
                        else
                        {
                            // Ordinary slot 3: text on, coupon image off.
                            SalesEvent_Stamp.Stamp_TextVisible_3 = true;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_3 = false;

                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                SalesEvent_Stamp.Stamp_TextColor_3 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BackColor_3 = "#7581F0";
                                SalesEvent_Stamp.Stamp_BorderColor_3 = "#7581F0";
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_TextColor_3 = "#BCBBBB";
                                SalesEvent_Stamp.Stamp_BackColor_3 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_3 = "#7581F0";
                            }
                        }

                        // Slot 4 was filled before this slot, so the link from slot 3 to slot 4
                        // always exists.
                        SalesEvent_Stamp.Stamp_Line_Horizontal_Visible_3 = true;
                    }

                    // Slot 2 takes the next detail, if one remains.
                    if (nDetailIdx - 1 >= 0)
                    {
                        nDetailIdx--;

                        nStampIDX++;

                        nOrderBy++;

                        SalesEvent_Stamp.Stamp_IDX_2 = nStampIDX.ToString();

                        // Same coupon test, with nOrderBy carried over from earlier slots and
                        // rows.
                        if (Function_Util.ConvertInt(_SalesEvent_Head.ItemUnit) == nOrderBy)
                        {
                            nCuponCnt = nCuponCnt + 1;

                            // Coupon state depends on this slot's own purchase flag.
                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                if (_SalesEvent_Head.SalesEvent_Cupons.Where(c => c.CPON_ReceiveYN == "Y" && c.OrderNum == nCuponCnt.ToString()).Count() > 0)
                                {
                                    SalesEvent_Stamp.Stamp_Image_2 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_get.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_2 = "#4F39D6";
                                    SalesEvent_Stamp.Stamp_BorderColor_2 = "#7581F0";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_2 = "coupon_get";
                                }
                                else
                                {
                                    SalesEvent_Stamp.Stamp_Image_2 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_on.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_2 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_BorderColor_2 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_2 = "coupon_on";

                                    // CPON_NO_2 comes from the first coupon with this coupon
                                    // number.
                                    DTO_SalesEvent_Cupon cupon = _SalesEvent_Head.SalesEvent_Cupons.Where(c => c.OrderNum == nCuponCnt.ToString()).FirstOrDefault();

                                    if (cupon != null)
                                        SalesEvent_Stamp.CPON_NO_2 = cupon.CPON_NO;
                                }
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_Image_2 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_off.png", typeof(App));
                                SalesEvent_Stamp.Stamp_BackColor_2 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_2 = "#7581F0";
                                SalesEvent_Stamp.Stamp_Cupon_KBN_2 = "coupon_off";
                            }

                            // Coupon number for slot 2, set for each state.
                            SalesEvent_Stamp.Stamp_CuponOrderBy_2 = nCuponCnt.ToString();

                            SalesEvent_Stamp.Stamp_TextVisible_2 = false;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_2 = true;

                            nOrderBy = 0;
                        }
                        else
                        {
                            // Ordinary slot 2: stamp text visible, coupon image hidden.
                            SalesEvent_Stamp.Stamp_TextVisible_2 = true;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_2 = false;

                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                SalesEvent_Stamp.Stamp_TextColor_2 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BackColor_2 = "#7581F0";
                                SalesEvent_Stamp.Stamp_BorderColor_2 = "#7581F0";
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_TextColor_2 = "#BCBBBB";
                                SalesEvent_Stamp.Stamp_BackColor_2 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_2 = "#7581F0";
                            }
                        }

                        // Slot 3 was filled first, so the link from slot 2 to slot 3 always holds.
                        SalesEvent_Stamp.Stamp_Line_Horizontal_Visible_2 = true;
                    }

                    // Slot 1 ends a reversed row. A vertical connector is considered only when
                    // this slot is reached, so a reversed row that runs out earlier sets no
                    // vertical flag at all.
                    if (nDetailIdx - 1 >= 0)
                    {
                        nDetailIdx--;

                        nStampIDX++;

                        nOrderBy++;

                        // Last stamp number of a reversed row: with row 2 starting at 6, slot 1 is
                        // stamp 10.
                        SalesEvent_Stamp.Stamp_IDX_1 = nStampIDX.ToString();

                        // With ItemUnit 5, this is stamp 10 in row 2, so it becomes coupon slot 2.
                        if (Function_Util.ConvertInt(_SalesEvent_Head.ItemUnit) == nOrderBy)
                        {
                            nCuponCnt = nCuponCnt + 1;

                            // Coupon state for slot 1 comes from its own detail's purchase flag.
                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                if (_SalesEvent_Head.SalesEvent_Cupons.Where(c => c.CPON_ReceiveYN == "Y" && c.OrderNum == nCuponCnt.ToString()).Count() > 0)
                                {
                                    SalesEvent_Stamp.Stamp_Image_1 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_get.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_1 = "#4F39D6";
                                    SalesEvent_Stamp.Stamp_BorderColor_1 = "#7581F0";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_1 = "coupon_get";
                                }
                                else
                                {
                                    SalesEvent_Stamp.Stamp_Image_1 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_on.png", typeof(App));
                                    SalesEvent_Stamp.Stamp_BackColor_1 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_BorderColor_1 = "#B758FA";
                                    SalesEvent_Stamp.Stamp_Cupon_KBN_1 = "coupon_on";

                                    // First coupon matching the coupon number supplies CPON_NO_1.
                                    DTO_SalesEvent_Cupon cupon = _SalesEvent_Head.SalesEvent_Cupons.Where(c => c.OrderNum == nCuponCnt.ToString()).FirstOrDefault();

                                    if (cupon != null)
                                        SalesEvent_Stamp.CPON_NO_1 = cupon.CPON_NO;
                                }
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_Image_1 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_off.png", typeof(App));
                                SalesEvent_Stamp.Stamp_BackColor_1 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_1 = "#7581F0";
                                SalesEvent_Stamp.Stamp_Cupon_KBN_1 = "coupon_off";
                            }

                            // Coupon number for slot 1, recorded for each state.
                            SalesEvent_Stamp.Stamp_CuponOrderBy_1 = nCuponCnt.ToString();

                            SalesEvent_Stamp.Stamp_TextVisible_1 = false;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_1 = true;

                            nOrderBy = 0;
                        }
                        else
                        {
                            // Ordinary slot 1: stamp text shown, colours set by PurchaseKBN.
                            SalesEvent_Stamp.Stamp_TextVisible_1 = true;
                            SalesEvent_Stamp.Stamp_Cupon_Visible_1 = false;

                            if (_SalesEvent_Head.SalesEvent_Details[nDetailIdx].PurchaseKBN == "Y")
                            {
                                SalesEvent_Stamp.Stamp_TextColor_1 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BackColor_1 = "#7581F0";
                                SalesEvent_Stamp.Stamp_BorderColor_1 = "#7581F0";
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_TextColor_1 = "#BCBBBB";
                                SalesEvent_Stamp.Stamp_BackColor_1 = "#FFFFFF";
                                SalesEvent_Stamp.Stamp_BorderColor_1 = "#7581F0";
                            }
                        }

                        // Links slot 1 to slot 2, which was filled just before this slot.
                        SalesEvent_Stamp.Stamp_Line_Horizontal_Visible_1 = true;

                        // If details remain, the left-hand vertical flag marks where the card
                        // continues. The next forward row starts again at slot 1.
                        if (nDetailIdx - 1 >= 0)
                        {
                            if (bReverse == true)
                            {
                                SalesEvent_Stamp.Stamp_Line_Vertical_Left_Visible = true;
                                SalesEvent_Stamp.Stamp_Line_Vertical_Right_Visible = false;
                            }
                            else
                            {
                                SalesEvent_Stamp.Stamp_Line_Vertical_Left_Visible = false;
                                SalesEvent_Stamp.Stamp_Line_Vertical_Right_Visible = true;
                            }
                        }
                        else
                        {
                            // The last detail sits in slot 1: the card ends, and neither vertical
                            // flag is shown.
                            SalesEvent_Stamp.Stamp_Line_Vertical_Left_Visible = false;
                            SalesEvent_Stamp.Stamp_Line_Vertical_Right_Visible = false;
                        }
                    }

                    // As in the forward branch, the row is listed even if it stopped before
                    // reaching slot 1.
                    SalesEvent_Stamps.Add(SalesEvent_Stamp);
                }

                // Flips the direction for the next row. Apart from the counters, this flag is the
                // only state carried from one pass to the next.
                if(bReverse == true)
                {
                    bReverse = false;
                }
                else
                {
                    bReverse = true;
                }
            }

            // BindableLayout builds st_Stamp's children from the rows in this list. A plain List
            // raises no change notifications, so the layout shows the list's contents as of this
            // call. The same list is also set as the layout's binding context.
            BindableLayout.SetItemsSource(st_Stamp, SalesEvent_Stamps);
            st_Stamp.BindingContext = SalesEvent_Stamps;
        }

        #endregion
    }
}
