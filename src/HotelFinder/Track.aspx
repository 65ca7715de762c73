<%@ Page Language="C#" Inherits="SyriRen.HotelFinder.Track" %>
