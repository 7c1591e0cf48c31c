/*
 * Value converters that turn bill shard state, sync status, tipping choices, support message
 * status, bill stamps and PDF file paths into colors, images, text and flags for the views. The
 * multi-value converters all read a ShardType from values[0]. They read the remaining slots by
 * fixed position, and the type in a slot differs between converters, so each binding must supply
 * exactly what its converter unboxes. The action color, press color, image, text and outlined
 * converters take the same branch for each case, so together they decide one consistent look for
 * an action. Five SyncStatus values keep appearing as one error group, and that group picks the
 * error look wherever it is checked. Every ConvertBack throws, so these converters only work in
 * one-way bindings.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Android.Graphics;
using Android.Graphics.Pdf;
using Android.OS;
using Java.IO;
using Dorladex;
using Dorladex.Controls;
using Dorladex.Models;

namespace Dorladex.Data {
    /// <summary>
    /// Colors a shard's day-of-month label by comparing the row's month in values[0] with a due
    /// date in values[1]. A due date in the same month, or in the following month of the same year,
    /// is gray. Any other due date is ErrorText.
    /// </summary>
    class BillShardDayOfMonthToColorConverter : IMultiValueConverter {
        public object Convert( object[] value, Type targetType, object parameter, CultureInfo culture ) {
            // Unboxing a null element into DateTime? gives null, so a missing due date reaches the
            // final gray return instead of throwing. values[0] is unboxed without a check, so it
            // must be a boxed DateTime.
            var @due = (( DateTime? ) value[1]);
            if( @due != null ) {
                // A due date for which IsNowOrSoon holds is replaced with today before comparing,
                // so it is judged by the current month rather than by its own month.
                if( @due.Value.IsNowOrSoon() ) {
                    @due = DateTime.Today;
                }
                // Example: with a row month of 3 in the same year, a due month of 3 or 4 returns
                // gray. A due month of 5 or 2, or any due date in another year, falls through to
                // ErrorText.
                if( (( DateTime ) value[0]).Year == @due.Value.Year ) {
                    if( (( DateTime ) value[0]).Month == @due.Value.Month ) {
                        return Colors.GrayText;
                    } else if( (( DateTime ) value[0]).Month + 1 == @due.Value.Month ) {
                        return Colors.GrayText;
                    }
                }
                return Colors.ErrorText;
            }
            return Colors.GrayText;
        }
        /// <summary>
        /// Only one-way conversion exists; calling back through any of these converters throws.
        /// </summary>
        public object[] ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Uses the same inputs and the same today substitution as the color converter, and shortens
    /// the label as the due date nears the row's month. Same year and month gives only the ordinal
    /// of the day, same year gives month and day, and any other year adds a two-digit year.
    /// </summary>
    class BillShardDayOfMonthToOrdinalStringConverter : IMultiValueConverter {
        public object Convert( object[] value, Type targetType, object parameter, CultureInfo culture ) {
            var @due = ( DateTime? ) value[1];
            if( @due != null ) {
                if( @due.Value.IsNowOrSoon() ) {
                    @due = DateTime.Today;
                }
                // Within the row's own month the month is already implied, so only the day number
                // is formatted.
                if( (( DateTime ) value[0]).Year == @due.Value.Year && (( DateTime ) value[0]).Month == @due.Value.Month) {
                    return @due.Value.Day.ToOrdinal();
                } else if( (( DateTime ) value[0]).Year == @due.Value.Year) {
                    // ToString is called without a format provider, so "/" becomes the current
                    // culture's date separator and the converter's culture argument is not used.
                    return @due.Value.ToString("M/d");
                }
                return @due.Value.ToString("M/d/yy");
            }
            return null;
        }
        public object[] ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Action button color. The slots are [0] ShardType, [2] a bool flag that is read for
    /// UnmonitoredBill_EnterNewBill, [3] SyncStatus, [4] a DateTime? for PaidBill_CheckBalance and
    /// [5] a bool that dims the result. values[1] is not read here.
    /// BillShardToActionPressColorConverter reads the same slots, which keeps the normal and
    /// pressed colors in step.
    /// </summary>
    class BillShardToActionColorConverter : IMultiValueConverter {
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture ) {
            // Stays null for any shard type that has no case below, and that null is what gets
            // returned.
            MBColor theColor = null;

            switch((ShardType)values[0]) {
                case ShardType.UnpaidBill_PayExternal:
                case ShardType.UnpaidBill_PayManually:
                case ShardType.UnpaidBill_SchedulePayment:
                case ShardType.UnpaidBill_PayInFulfillX:
                case ShardType.PaidWithPrismBill_UpdateStatus:
                case ShardType.PaystubFound_ReviewPaystub:
                case ShardType.SurveyEstablished_Playback:
                case ShardType.SurveyProgress_Continue:
                case ShardType.TippingSurveying:
                case ShardType.SurveyRegularIncome_Playback:
                case ShardType.Tipping_Ending:
                case ShardType.Tipping_Beginning:
                    theColor = Colors.ThemeGreen;
                    break;
                case ShardType.PaidBill_CheckBalance:
                    // The balance action turns red only when the date in values[4] is set and
                    // IsPast holds. A null date unboxes to an empty DateTime? and gives green.
                    if( (( DateTime? ) values[4]).HasValue && (( DateTime? ) values[4]).Value.IsPast() ) {
                        theColor = Colors.ErrorText;
                    } else {
                        theColor = Colors.ThemeGreen;
                    }
                    break;
                case ShardType.CreditScore_ImproveNow:
                    theColor = Colors.DarkGrayText;
                    break;
                case ShardType.AuthorizationNeeded_AuthorizeAccess:
                    theColor = Colors.ThemeGreen;
                    break;
                case ShardType.InstitutionNeedsCredentialUpdate_VerifyCredentials:
                    theColor = Colors.Theme;
                    break;
                case ShardType.MarketingAlert:
                    theColor = Colors.ErrorText;
                    break;
                case ShardType.Reward_ViewReward:
                case ShardType.UnpaidBill_ViewPreviouslyPaidBill:
                    theColor = Colors.MediumGrayText;
                    break;
                case ShardType.UnmonitoredBill_EnterNewBill:
                    // When the flag is true, the color follows the sync status: the five error
                    // statuses give ErrorText, Scraping gives DarkGrayText and any other status
                    // gives Theme. When the flag is false, the result is Theme whatever the
                    // status.
                    if((bool)values[2]) {
                        switch((SyncStatus)values[3]) {
                            case SyncStatus.ErrorExtended:
                            case SyncStatus.ErrorServer:
                            case SyncStatus.ErrorTimeout:
                            case SyncStatus.ErrorUnknown:
                            case SyncStatus.ErrorWorkflowTimeout:
                                theColor = Colors.ErrorText;
                                break;
                            case SyncStatus.Scraping:
                                theColor = Colors.DarkGrayText;
                                break;
                            default:
                                theColor = Colors.Theme;
                                break;
                        }
                    } else {
                        theColor = Colors.Theme;
                    }
                    break;
            }

            // values[5] must be a boxed bool. When it is true, the color is passed through
            // Transparent(0.5F). The null-conditional lets an unmatched shard type return null
            // instead of throwing.
            return ( bool ) values[5] ? theColor?.Transparent( 0.5F ) : theColor;
        }
        public object[] ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Pressed-state counterpart of the action color converter. It has the same cases and reads the
    /// same slots, but returns darker variants directly. It has no dimming step and never reads
    /// values[5]. Types that are not listed return null.
    /// </summary>
    class BillShardToActionPressColorConverter : IMultiValueConverter {
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture ) {
            switch((ShardType)values[0]) {
                case ShardType.UnpaidBill_PayExternal:
                case ShardType.UnpaidBill_PayManually:
                case ShardType.UnpaidBill_SchedulePayment:
                case ShardType.UnpaidBill_PayInFulfillX:
                case ShardType.PaidWithPrismBill_UpdateStatus:
                case ShardType.PaystubFound_ReviewPaystub:
                case ShardType.SurveyEstablished_Playback:
                case ShardType.SurveyProgress_Continue:
                case ShardType.TippingSurveying:
                case ShardType.SurveyRegularIncome_Playback:
                case ShardType.Tipping_Ending:
                case ShardType.Tipping_Beginning:
                    return Colors.ThemeDarkGreen;
                case ShardType.PaidBill_CheckBalance:
                    // Same past-date rule as the normal color, so a red button stays red while
                    // pressed.
                    if( (( DateTime? ) values[4]).HasValue && (( DateTime? ) values[4]).Value.IsPast() ) {
                        return Colors.ErrorDarkText;
                    }
                    return Colors.ThemeDarkGreen;
                case ShardType.CreditScore_ImproveNow:
                    return Colors.BlackText;
                case ShardType.AuthorizationNeeded_AuthorizeAccess:
                    return Colors.ThemeDarkGreen;
                case ShardType.InstitutionNeedsCredentialUpdate_VerifyCredentials:
                    return Colors.ThemeDark;
                case ShardType.MarketingAlert:
                    return Colors.ErrorDarkText;
                case ShardType.Reward_ViewReward:
                case ShardType.UnpaidBill_ViewPreviouslyPaidBill:
                    return Colors.GrayText;
                // Mirrors the normal color's branches: error statuses give ErrorDarkText, Scraping
                // gives BlackText, and everything else, including a false flag, gives ThemeDark.
                case ShardType.UnmonitoredBill_EnterNewBill:
                    if((bool)values[2]) {
                        switch((SyncStatus)values[3]) {
                            case SyncStatus.ErrorExtended:
                            case SyncStatus.ErrorServer:
                            case SyncStatus.ErrorTimeout:
                            case SyncStatus.ErrorUnknown:
                            case SyncStatus.ErrorWorkflowTimeout:
                                return Colors.ErrorDarkText;
                            case SyncStatus.Scraping:
                                return Colors.BlackText;
                            default:
                                return Colors.ThemeDark;
                        }
                    } else {
                        return Colors.ThemeDark;
                    }
            }
            return null;
        }
        public object[] ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Action icon. This converter reads values[1] as a PaystubStatus, while the outlined and
    /// background converters read their values[1] as a bool. Each binding must therefore supply the
    /// type that its own converter unboxes.
    /// </summary>
    class BillShardToActionImageConverter : IMultiValueConverter {
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture ) {
            switch((ShardType)values[0]) {
                case ShardType.PaidWithPrismBill_UpdateStatus:
                case ShardType.CreditScore_ImproveNow:
                case ShardType.SurveyRegularIncome_Playback:
                    return new MBImage("Images/home_status_eye");
                case ShardType.UnpaidBill_PayInFulfillX:
                case ShardType.SurveyEstablished_Playback:
                case ShardType.SurveyProgress_Continue:
                    return new MBImage("Images/home_status_check");
                case ShardType.UnpaidBill_PayExternal:
                case ShardType.UnpaidBill_PayManually:
                case ShardType.UnpaidBill_SchedulePayment:
                case ShardType.TippingSurveying:
                case ShardType.Tipping_Ending:
                case ShardType.Tipping_Beginning:
                    return new MBImage("Images/home_status_clock");
                case ShardType.Reward_ViewReward:
                case ShardType.UnpaidBill_ViewPreviouslyPaidBill:
                    return new MBImage("Images/home_status_cross");
                case ShardType.AuthorizationNeeded_AuthorizeAccess:
                    return new MBImage("Images/home_status_card");
                case ShardType.InstitutionNeedsCredentialUpdate_VerifyCredentials:
                    return new MBImage("Images/home_status_gift");
                case ShardType.UnmonitoredBill_EnterNewBill:
                    // When the flag is set, error statuses show the link icon, Scraping shows the
                    // eye and other statuses show the gift. When the flag is clear, the sync icon
                    // appears, which matches the "Syncing" text from the text converter.
                    if((bool)values[2]) {
                        switch((SyncStatus)values[3]) {
                            case SyncStatus.ErrorExtended:
                            case SyncStatus.ErrorServer:
                            case SyncStatus.ErrorTimeout:
                            case SyncStatus.ErrorUnknown:
                            case SyncStatus.ErrorWorkflowTimeout:
                                return new MBImage("Images/home_status_link");
                            case SyncStatus.Scraping:
                                return new MBImage("Images/home_status_eye");
                            default:
                                return new MBImage("Images/home_status_gift");
                        }
                    } else {
                        return new MBImage("Images/home_status_sync");
                    }
                case ShardType.PaidBill_CheckBalance:
                    return new MBImage("Images/home_status_card");
                case ShardType.MarketingAlert:
                    return new MBImage("Images/home_status_link");
                case ShardType.PaystubFound_ReviewPaystub:
                    // Only a Confirmed paystub shows the check icon; every other status shows the
                    // edit icon.
                    if((PaystubStatus)values[1] == PaystubStatus.Confirmed) {
                        return new MBImage("Images/home_status_check");
                    }
                    return new MBImage("Images/home_status_edit");
            }
            // Shard types with no case get no icon.
            return null;
        }
        public object[] ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Action label text. Its case groups line up with the image converter, so icon and word agree.
    /// For example, UnpaidBill_PayExternal gets the clock icon and "Scheduled", and
    /// Reward_ViewReward gets the cross icon and "Skipped".
    /// </summary>
    class BillShardToActionTextConverter : IMultiValueConverter {
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture ) {

            switch((ShardType)values[0]) {
                case ShardType.UnpaidBill_PayInFulfillX:
                case ShardType.SurveyEstablished_Playback:
                case ShardType.SurveyProgress_Continue:
                    return "Paid";
                case ShardType.PaidBill_CheckBalance:
                    return "Pay";
                case ShardType.PaidWithPrismBill_UpdateStatus:
                case ShardType.CreditScore_ImproveNow:
                case ShardType.SurveyRegularIncome_Playback:
                    return "View";
                case ShardType.UnpaidBill_PayExternal:
                case ShardType.UnpaidBill_PayManually:
                case ShardType.UnpaidBill_SchedulePayment:
                case ShardType.TippingSurveying:
                case ShardType.Tipping_Ending:
                case ShardType.Tipping_Beginning:
                    return "Scheduled";
                case ShardType.Reward_ViewReward:
                case ShardType.UnpaidBill_ViewPreviouslyPaidBill:
                    return "Skipped";
                case ShardType.AuthorizationNeeded_AuthorizeAccess:
                    return "Pay";
                case ShardType.InstitutionNeedsCredentialUpdate_VerifyCredentials:
                    return "View";
                case ShardType.UnmonitoredBill_EnterNewBill:
                    if((bool)values[2]) {
                        // There is no separate Scraping case here, so Scraping falls to "View"
                        // together with every other non-error status.
                        switch((SyncStatus)values[3]) {
                            case SyncStatus.ErrorExtended:
                            case SyncStatus.ErrorServer:
                            case SyncStatus.ErrorTimeout:
                            case SyncStatus.ErrorUnknown:
                            case SyncStatus.ErrorWorkflowTimeout:
                                return "Fix it";
                            default:
                                return "View";
                        }
                    } else {
                        return "Syncing";
                    }
                case ShardType.MarketingAlert:
                    return "Fix it";
                case ShardType.PaystubFound_ReviewPaystub:
                    // This check tests NeedsUpdate, while the image converter tests Confirmed. So
                    // a status that is neither of the two gets the edit icon with "Paid", and
                    // NeedsUpdate gets the edit icon with "Update".
                    if((PaystubStatus)values[1] == PaystubStatus.NeedsUpdate) {
                        return "Update";
                    }
                    return "Paid";
            }

            // Types that are not listed return null text.
            return null;
        }
        public object[] ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }
    
    /// <summary>
    /// Decides whether the action is drawn outlined. values[1] is a bool flag here. For
    /// UnmonitoredBill_EnterNewBill, a true flag gives the non-outlined style and a false flag
    /// gives the outlined one.
    /// </summary>
    class BillShardToActionOutlinedConverter : IMultiValueConverter {
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture ) {
            switch((ShardType)values[0]) {
                case ShardType.UnpaidBill_PayExternal:
                case ShardType.UnpaidBill_PayManually:
                case ShardType.UnpaidBill_SchedulePayment:
                case ShardType.UnpaidBill_PayInFulfillX:
                case ShardType.PaystubFound_ReviewPaystub:
                case ShardType.Reward_ViewReward:
                case ShardType.CreditScore_ImproveNow:
                case ShardType.SurveyEstablished_Playback:
                case ShardType.SurveyProgress_Continue:
                case ShardType.TippingSurveying:
                case ShardType.UnpaidBill_ViewPreviouslyPaidBill:
                case ShardType.Tipping_Ending:
                case ShardType.Tipping_Beginning:
                    return true;
                case ShardType.UnmonitoredBill_EnterNewBill:
                    if((bool)values[1]) {
                        return false;
                    } else {
                        return true;
                    }
                // Every other type, including PaidBill_CheckBalance and MarketingAlert, is not
                // outlined.
                default:
                    return false;
            }
        }
        public object[] ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Row background. The slots are [1] a flag, [2] SyncStatus and [3] a base MBColor. A tinted
    /// background is returned only for UnmonitoredBill_EnterNewBill with the flag set and a
    /// non-error status, and for InstitutionNeedsCredentialUpdate_VerifyCredentials. Every other
    /// case is White.
    /// </summary>
    class BillShardToBackgroundColorConverter : IMultiValueConverter {
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture ) {
            var shardType = ( ShardType )values[0];

            if( shardType == ShardType.UnmonitoredBill_EnterNewBill ) {
                if( (( bool ) values[1]) ) {
                    switch((SyncStatus)values[2]) {
                        case SyncStatus.ErrorExtended:
                        case SyncStatus.ErrorServer:
                        case SyncStatus.ErrorTimeout:
                        case SyncStatus.ErrorUnknown:
                        case SyncStatus.ErrorWorkflowTimeout:
                            // break only leaves the switch, so the error statuses continue to the
                            // White return at the end.
                            break;
                        default:
                            // Applies Translucent(0.1F, 0.98F) to the supplied color, so values[3]
                            // must hold a non-null MBColor whenever one of the two tinted cases is
                            // reached.
                            return ( ( MBColor ) values[3] ).Translucent( 0.1F, 0.98F );
                    }
                }
            } else if( shardType == ShardType.InstitutionNeedsCredentialUpdate_VerifyCredentials ) {
                return ( ( MBColor ) values[3] ).Translucent( 0.1F, 0.98F );
            }

            return Colors.White;
        }
        public object[] ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Details text color. It branches the same way as the background converter, so highlighted
    /// rows get DarkGrayText. All other rows are colored by the amount in values[3].
    /// </summary>
    class BillShardToDetailsColorConverter : IMultiValueConverter {
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture ) {
            var shardType = ( ShardType ) values[0];

            if( shardType == ShardType.UnmonitoredBill_EnterNewBill ) {
                if( (( bool ) values[1]) ) {
                    switch((SyncStatus)values[2]) {
                        case SyncStatus.ErrorExtended:
                        case SyncStatus.ErrorServer:
                        case SyncStatus.ErrorTimeout:
                        case SyncStatus.ErrorUnknown:
                        case SyncStatus.ErrorWorkflowTimeout:
                            break;
                        default:
                            return Colors.DarkGrayText;
                    }
                }
            } else if( shardType == ShardType.InstitutionNeedsCredentialUpdate_VerifyCredentials ) {
                return Colors.DarkGrayText;
            }
            
            // The lifted comparison is false for a null amount. So null gives MediumGrayText, 0 or
            // 12.5 gives BlackText, and -1 gives MediumGrayText.
            return (( decimal? ) values[3]) >= 0 ? Colors.BlackText : Colors.MediumGrayText;
        }
        public object[] ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Details text. It uses the same branching as the color converter, so the highlighted rows
    /// show a fixed prompt instead of an amount.
    /// </summary>
    class BillShardToDetailsTextConverter : IMultiValueConverter {
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture ) {
            var shardType = ( ShardType ) values[0];

            if( shardType == ShardType.UnmonitoredBill_EnterNewBill ) {
                if( (( bool ) values[1]) ) {
                    switch((SyncStatus)values[2]) {
                        case SyncStatus.ErrorExtended:
                        case SyncStatus.ErrorServer:
                        case SyncStatus.ErrorTimeout:
                        case SyncStatus.ErrorUnknown:
                        case SyncStatus.ErrorWorkflowTimeout:
                            break;
                        default:
                            return "See what we found!";
                    }
                }
            } else if( shardType == ShardType.InstitutionNeedsCredentialUpdate_VerifyCredentials ) {
                return "See what we found!";
            }

            // The explicit decimal unboxing runs only after the nullable comparison has succeeded,
            // so a null amount never reaches it. A negative or null amount gets a fixed dash
            // placeholder instead of a formatted value.
            return (( decimal? ) values[3]) >= 0 ? (( decimal ) values[3]).ToCurrencyUsdTruncated( false ) : "$ -\u200A.\u200A--";
        }
        public object[] ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Status badge image. values[0] is a SyncStatus and values[1] is a BillerType. The biller
    /// check runs first, so PrismIntegration billers always show the completed badge whatever their
    /// sync status.
    /// </summary>
    class FirstRunSyncStatusToAdornerImageConverter : IMultiValueConverter {
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture ) {
            if((BillerType)values[1] == BillerType.PrismIntegration) {
                return new MBImage("Images/chiclet_completed_transparent");
            }

            // Statuses that are not listed, such as ErrorExtended, reach the final return and get
            // null.
            switch((SyncStatus)values[0]) {
                case SyncStatus.Completed:
                case SyncStatus.Scraping:
                case SyncStatus.Discovered:
                    return new MBImage("Images/chiclet_completed_transparent");
                case SyncStatus.ErrorUnknown:
                case SyncStatus.ErrorServer:
                case SyncStatus.ErrorWorkflowTimeout:
                case SyncStatus.ErrorTimeout:
                    return new MBImage("Images/chiclet_error_transparent");
                case SyncStatus.Uninitiated:
                case SyncStatus.Disconnected:
                case SyncStatus.WorkflowCreated:
                    return new MBImage("Images/chiclet_progress_transparent");
            }

            return null;
        }
        public object[] ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The three image paths come from the constructor, so each instance maps the message statuses
    /// to its own set of images.
    /// </summary>
    public class SupportCaseMessageStatusToImageConverter : IValueConverter {
        private string unreadValue;
        private string userSentValue;
        private string readValue;

        public SupportCaseMessageStatusToImageConverter(string unreadValue, string userSentValue, string readValue ) {
            this.unreadValue = unreadValue;
            this.userSentValue = userSentValue;
            this.readValue = readValue;
        }

        public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
            // The value must be a boxed SupportCaseMessageStatus. Any status other than the three
            // checked returns null.
            var parameterValue = ( SupportCaseMessageStatus) value;

            if( parameterValue == SupportCaseMessageStatus.Unread) {
                return new MBImage(unreadValue);
            } else if( parameterValue == SupportCaseMessageStatus.SentByMe ) {
                return new MBImage(userSentValue);
            } else if(parameterValue == SupportCaseMessageStatus.Read) {
                return new MBImage(readValue);
            }

            return null;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns matchColor when the bound int equals the value given to the constructor, and
    /// defaultColor otherwise. For example, an instance constructed with 15 returns matchColor for
    /// 15 and defaultColor for 20.
    /// </summary>
    class TipValueToColorConverter : IValueConverter {
        MBColor matchColor;
        MBColor defaultColor;
        /// <summary>
        /// Read through this.value so it is not confused with Convert's parameter, which is also
        /// named value.
        /// </summary>
        int value;

        public TipValueToColorConverter(int value, MBColor defaultColor, MBColor matchColor) {
            this.value = value;
            this.defaultColor = defaultColor;
            this.matchColor = matchColor;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Unboxing requires an exactly boxed int; a boxed long or a null value throws.
            if((int)value == this.value) {
                return matchColor;
            }

            return defaultColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Chooses an annotation image from a bool. true picks a plates image sized by
    /// DeviceInfo.IsNarrow, large on wider devices and single on narrow ones. false picks the
    /// astronaut image.
    /// </summary>
    class TippingShardTypeToAnnotationImageConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if( (( bool ) value) ) {
                if( !DeviceInfo.IsNarrow ) {
                    return new MBImage( "Images/shard_plates_large" );
                } else {
                    return new MBImage( "Images/shard_plates_single" );
                }
            }

            return new MBImage("Images/shard_astronaut");
        }
        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Any TippingType other than CannotTip and FeedMe gets the space background.
    /// </summary>
    class TippingTypeToBackgroundImageConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            switch((TippingType)value) {
                case TippingType.CannotTip:
                    return new MBImage("Images/background_start_new_blue");
                case TippingType.FeedMe:
                    return new MBImage("Images/background_tip_dog");
                default:
                    return new MBImage("Images/background_space");
            }
        }
        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The bound value is treated as a nullable BillStamp. A null stamp, or a stamp without a case,
    /// returns null.
    /// </summary>
    public class BillStampToImageConverter : IValueConverter {
        public BillStampToImageConverter() {

        }

        public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
            var stamp = ( BillStamp? ) value;

            if(stamp != null) {
                // A switch on the nullable matches the enum constants directly; a null value
                // matches none of them.
                switch(stamp) {
                    case BillStamp.PaidManuallyOrUnknown:
                        return new MBImage("Images/bill_stamp_paid_question");
                    case BillStamp.PaidWithPrism:
                        return new MBImage("Images/paid_with_prism_icon");
                    case BillStamp.Scheduled:
                        return new MBImage("Images/scheduled_icon");
                    case BillStamp.Found:
                        return new MBImage("Images/payment_found_icon");
                }
            }

            return null;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Turns a path to a PDF file into an ObservableCollection of page images, one per page in
    /// order. A null path returns null.
    /// </summary>
    public class PdfLocationToImageConverter : IValueConverter {
        public PdfLocationToImageConverter() {
        }

        public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
            var stringValue = ( string ) value;

            if( stringValue != null ) {
                // The file is opened read-only. The using block closes the descriptor when the
                // method returns, and by then every page has already been rendered into its own
                // bitmap.
                using( var parcelFileDescriptor = ParcelFileDescriptor.Open( new File( stringValue ), ParcelFileMode.ReadOnly ) ) {
                    var renderer = new PdfRenderer( parcelFileDescriptor );

                    var source = new ObservableCollection<MBImage>();

                    for( int i = 0; i < renderer.PageCount; i++ ) {
                        var page = renderer.OpenPage( i );

                        // Each page is scaled to fill the physical screen width. Example: a screen
                        // width of 1080 and a page of 612 by 792 give a scale of about 1.765 and a
                        // height of 1397.6, so the bitmap is 1080 by 1397.
                        var scale = ( float ) DeviceInfo.PhysicalScreenWidth / ( float ) page.Width;

                        // Argb8888 stores 4 bytes per pixel and is the format the page renderer
                        // accepts. The (int)
                        // cast truncates the scaled height.
                        var bitmap = Bitmap.CreateBitmap( DeviceInfo.PhysicalScreenWidth, ( int ) ( page.Height * scale ), Bitmap.Config.Argb8888 );

                        // With no clip and no transform, the page is rendered across the whole
                        // bitmap.
                        page.Render( bitmap, null, null, PdfRenderMode.ForDisplay );
                        source.Add( new MBImage( bitmap ) );

                        // PdfRenderer allows only one open page at a time, so each page has to be
                        // closed before the next OpenPage call.
                        page.Close();
                    }

                    return source;
                }
            } else {
                return null;
            }
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }
}
