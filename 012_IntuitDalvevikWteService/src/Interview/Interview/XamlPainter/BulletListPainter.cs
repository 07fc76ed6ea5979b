/*
 * Builds a WPF Grid that shows a bulleted list, with one row per list item. Column 0 holds a
 * ListBullet and column 1 holds the item's text. PaintControl first sizes the grid through
 * AddGridRowColDefinitions. It then walks myList.ListItemList and places each bullet and text
 * block at the same row index, so the row counter and the row definitions have to stay in step.
 */
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Grid = System.Windows.Controls.Grid;
using TextBlock = System.Windows.Controls.TextBlock;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public class BulletListPainter : IControlPainter
    {
        private Screens.BList myList;
        private Screens.Cell myCell;

        public BulletListPainter( Screens.BList list, Screens.Cell cell )
        {
            myList = list;
            myCell = cell;
        }

        /// <summary>
        /// The parent argument is not used here; the grid passed to TextBlockPainter is the new
        /// list grid.
        /// </summary>
        public System.Windows.FrameworkElement PaintControl( System.Windows.FrameworkElement parent )
        {
            Grid gridWpf = new Grid();
            PainterUtil.AddGridAttributes( gridWpf, myCell );
            PainterUtil.AddAlignment( gridWpf, myCell );
            PainterUtil.ShowGridLines( gridWpf );

            AddGridRowColDefinitions( gridWpf );

            // Only dash and redcircle change the style name. Every other marker style falls back
            // to "Disc".
            String bulletStyle = "Disc";
            switch( myList.MarkerStyle )
            {
                case BListMarkerStyle.dash:
                    bulletStyle = "Dash";
                    break;
                case BListMarkerStyle.redcircle:
                    bulletStyle = "OrangeDisc";
                    break;
            }

            // The row counter goes up once per item, including items with no text. This keeps
            // bullets aligned with the row definitions, which are created one per item.
            int row = 0;
            foreach( ListItem item in myList.ListItemList )
            {
                // Add bullet indicator
                ListBullet bullet = new ListBullet();
                bullet.BulletStyle = bulletStyle;
                Grid.SetRow( bullet, row );
                bullet.Focusable = false;

                // The top margin is never below 5. For example, a MarkerOffset of 3 gives a margin
                // of 5, and 12 gives 12.
                if( myList.MarkerOffset > 5 )
                {
                    bullet.Margin = new Thickness( 0, myList.MarkerOffset, 0, 0 );
                }
                else
                {
                    bullet.Margin = new Thickness( 0, 5, 0, 0 );
                }

                bullet.VerticalAlignment = VerticalAlignment.Top;
                bullet.HorizontalAlignment = HorizontalAlignment.Left;

                gridWpf.Children.Add( bullet );

                // Add List item content
                if( item.TextBlock != null )
                {
                    // The cast to TextBlock needs TextBlockPainter to return a TextBlock for this
                    // element, or it throws InvalidCastException.
                    TextBlock itemTextBlock = (TextBlock)( (IControlPainter)new TextBlockPainter( item.TextBlock, myCell ) ).PaintControl( gridWpf );
                    itemTextBlock.Focusable = false;
                    Grid.SetRow( itemTextBlock, row );
                    Grid.SetColumn( itemTextBlock, 1 );
                    itemTextBlock.VerticalAlignment = VerticalAlignment.Top;
                    gridWpf.Children.Add( itemTextBlock );
                }

                row++;
            }

            return gridWpf;
        }

        /// <summary>
        /// Adds exactly one row per item and two columns. It must run before the children are
        /// placed, because Grid.SetRow indexes into these rows.
        /// </summary>
        private void AddGridRowColDefinitions( Grid g )
        {
            for( int i = 0; i < myList.ListItemList.Count; i++ )
            {
                RowDefinition rd;
                // A positive LineHeight gives every row the same fixed height. Zero or a negative
                // value lets each row size to its content.
                if( myList.LineHeight > 0 )
                {
                    rd = new RowDefinition() { Height = new GridLength( myList.LineHeight ) };
                }
                else
                {
                    rd = new RowDefinition() { Height = new GridLength( 1.0, GridUnitType.Auto ) };
                }
                g.RowDefinitions.Add( rd );
            }

            // Column 0 is a fixed 8 units wide for the bullet, and column 1 sizes to the item
            // text.
            ColumnDefinition cd;
            cd = new ColumnDefinition() { Width = new GridLength( 8 ) };
            g.ColumnDefinitions.Add( cd );

            cd = new ColumnDefinition() { Width = new GridLength( 1.0, GridUnitType.Auto ) };
            g.ColumnDefinitions.Add( cd );
        }
    }
}
